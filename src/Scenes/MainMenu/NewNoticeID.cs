/*
 * Saves the highest notice id seen, compared against the server's newest.
 */
using Jalriren.Core;

namespace Scenes.MainMenu
{
    public class NewNoticeID : SavableSingleton<NewNoticeID>
    {
		public int id;
    }
}
