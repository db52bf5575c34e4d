/*
 * Hub screen whose three buttons open the purchase information, inbox mail and friend menu scenes
 * through their static Load methods. Back defaults to the main menu, and the controller disposes
 * itself when quitting completes.
 */
using Jalriren.Core;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The "other" menu hub: purchase information, mail and friends.
	/// </summary>
	public class OtherMenuSceneController : SceneControllerBase
	{
		public override string sceneName
		{
			get { return "OtherMenu"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = () => MainMenuSceneController.Load();
		}

		public void OnClickBuyInformationButton()
		{
			BuyInformationSceneController.Load();
		}

		public void OnClickMailButton()
		{
			InBoxMailMenuSceneController.Load();
		}

		public void OnClickFriendButton()
		{
			FriendMenuSceneController.Load();
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
