namespace Jalriren.Core
{
    /// <summary>
    /// Steps of the solo battle tutorial; the prefabs are TutorialSoloBattle_{step}_{subStep}.
    /// </summary>
    public enum TutorialSoloBattleSteps
    {
        TUTORIAL_STORY = 0,
        TUTORIAL_BATTLE = 1,
        TUTORIAL_EXPLANATION = 2,
        REGION_SELECT = 3,
        AREA_SELECT = 4,
    }
}
