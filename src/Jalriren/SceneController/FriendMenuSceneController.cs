/*
 * Hub screen that sends the player to one of three scenes: the friend list, the offers received or
 * the inbox mail. Each goes through that scene's static Load. Back defaults to the main menu, and
 * the controller disposes itself once quitting completes.
 */
using Jalriren.Core;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The friend hub: the friend list, the offers received and the mail boxes.
	/// </summary>
	public class FriendMenuSceneController : SceneControllerBase
	{
		public override string sceneName
		{
			get { return "FriendMenu"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		public static void Load()
		{
			// Load goes by scene name, so this string must match sceneName above.
			SceneLoader.Instance.LoadSceneAsync("FriendMenu");
		}

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = () => MainMenuSceneController.Load();
		}

		public void OnClickFriendListButton()
		{
			FriendListSceneController.Load();
		}

		public void OnClickOfferdListButton()
		{
			OfferdListSceneController.Load();
		}

		public void OnClickMailButton()
		{
			InBoxMailMenuSceneController.Load();
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
