/*
 * Routes its buttons to the solo region list or the raid menu and its return button to the main
 * menu; leaving the scene disposes it.
 */
using Jalriren.Core;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The expedition hub: solo expeditions and raids.
	/// </summary>
	public class ExpeditionMenuSceneController : SceneControllerBase
	{
		public override string sceneName
		{
			get { return "ExpeditionMenu"; }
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

		public void OnClickSoloButton()
		{
			SoloBattleRegionListScene.Load();
		}

		public void OnClickRaidButton()
		{
			SceneLoader.Instance.LoadSceneAsync("RaidMenu");
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
