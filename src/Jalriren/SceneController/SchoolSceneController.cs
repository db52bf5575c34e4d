/*
 * Each hub button only asks SceneLoader for another screen. The return button defaults to the main
 * menu. The screen releases its loaded assets once its leave transition has ended.
 */
using Jalriren.Core;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The school hub: raids, the enemy catalog, soul exchange and the solo expedition start here.
	/// </summary>
	public class SchoolSceneController : SceneControllerBase
	{
		public override string sceneName
		{
			get { return "School"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		public static void Load()
		{
			SceneLoader.Instance.LoadSceneAsync("School");
		}

		protected override void Awake()
		{
			base.Awake();
			// This is set after base.Awake, which wires the return button to OnClickReturn; a
			// caller's onReturnButtonClick still wins over it.
			onReturnButtonClickDefault = () => MainMenuSceneController.Load();
		}

		public void OnClickRaidButton()
		{
			SceneLoader.Instance.LoadSceneAsync("RaidMenu");
		}

		public void OnClickEnemyCatalogButton()
		{
			EnemyCatalogListSceneController.Load();
		}

		public void OnClickExchangeButton()
		{
			ExchangeSoulListSceneController.Load();
		}

		public void OnClickExpeditionButton()
		{
			SoloBattleRegionListScene.Load();
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
