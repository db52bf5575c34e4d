/*
 * Reports player milestones and spending as analytics events through MetapsAnalytics; each method
 * makes one call and keeps no state.
 */
using Metaps;

namespace Jalriren.Core
{
    /// <summary>
    /// Conversion reports to Metaps: each method sends one event.
    /// </summary>
    public class MetapsTracker
    {
        const string category = "conversion";

        public void LoginConversionData()
        {
            MetapsAnalytics.TrackEvent(category, "login", 1);
        }

        public void StartTutorialConversionData()
        {
            MetapsAnalytics.TrackEvent(category, "tutorial_start", 1);
        }

        public void FinishTutorialConversionData()
        {
            MetapsAnalytics.TrackEvent(category, "tutorial_finish", 1);
        }

        public void OpenStoryConversionData(int regionCode)
        {
            // The region code is sent as the event value in place of the fixed 1 that the other
            // conversion events use.
            MetapsAnalytics.TrackEvent(category, "open_story", regionCode);
        }

        public void UseGoldTicket(int count)
        {
            // Filed under "spent" rather than the conversion category, with the ticket count as
            // the value.
            MetapsAnalytics.TrackEvent("spent", "gold_ticket", count);
        }

        public void UsePower(string usage, int point)
        {
            // Goes through TrackSpent rather than TrackEvent, with usage as the name and point as
            // the amount.
            MetapsAnalytics.TrackSpent(usage, point);
        }
    }
}
