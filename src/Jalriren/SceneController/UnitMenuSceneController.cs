/*
 * Each button of the unit menu loads another screen through SceneLoader. Screens that need unit
 * assets get their BuildLoadAsseBundleNameList call in the loader's first callback, so their
 * bundle names are queued while loading. Parties and evolve go through their own Load helpers, and
 * equipment loads with no callback. Return defaults to the main menu, and the assets are released
 * once the screen has left.
 */
using Jalriren.Core;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The unit menu hub (footer "Unit"): the unit list, parties, compose, evolve, training trips, merit
	/// points and equipment.
	/// </summary>
	public class UnitMenuSceneController : SceneControllerBase
	{
		public override string sceneName
		{
			get { return "UnitMenu"; }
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

		public void OnClickUnitListButton()
		{
			SceneLoader.Instance.LoadSceneAsync("UnitList", controller =>
			{
				(controller as UnitListSceneController).BuildLoadAsseBundleNameList();
			});
		}

		public void OnClickPartyButton()
		{
			PartyListSceneController.Load();
		}

		public void OnClickComposeButton()
		{
			SceneLoader.Instance.LoadSceneAsync("ComposeBaseUnitSelect", controller =>
			{
				(controller as ComposeBaseUnitSelectSceneController).BuildLoadAsseBundleNameList();
			});
		}

		public void OnClickEvolveButton()
		{
			EvolveUnitSelectSceneController.Load();
		}

		public void OnClickTravelButton()
		{
			SceneLoader.Instance.LoadSceneAsync("TravelConfirm", controller =>
			{
				(controller as TravelConfirmSceneController).BuildLoadAsseBundleNameList();
			});
		}

		public void OnClickMeritButton()
		{
			SceneLoader.Instance.LoadSceneAsync("MeritUnitSelect", controller =>
			{
				(controller as MeritUnitSelectSceneController).BuildLoadAsseBundleNameList();
			});
		}

		public void OnClickEquipmentButton()
		{
			SceneLoader.Instance.LoadSceneAsync("EquipmentMenu");
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
