/*
 * Screen for choosing whether a unit spends merit points on abilities or on statuses.
 * BuildLoadAsseBundleNameList queues the face icon, then Initialize shows the unit and its merit
 * exp against the maximum. Each button fetches its data through unitProxy and loads the next scene
 * only in that callback, passing the same unit on.
 */
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Chooses what to spend a unit's merit points (心技体) on: abilities or statuses. Back goes to the
	/// heroine menu for the heroine, else to the unit picker.
	/// </summary>
	public class MeritTypeSelectSceneController : SceneControllerBase
	{
		[SerializeField]
		private UnitInfoGameObject _unitInfo;
		[SerializeField]
		private Text _meritExpText;

		private UnitVO _unitVO;

		public override string sceneName
		{
			get { return "MeritTypeSelect"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		/// <summary>
		/// Opens the screen for the heroine; back returns to HeroineMenu.
		/// </summary>
		public static void LoadSceneOfReturnTypeHeroineMenu(UnitVO unitVO)
		{
			SceneLoader.Instance.LoadSceneAsync("MeritTypeSelect", controller =>
			{
				(controller as MeritTypeSelectSceneController).BuildLoadAsseBundleNameList(unitVO);
			}, controller =>
			{
				(controller as MeritTypeSelectSceneController).Initialize(unitVO);
			});
		}

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = () =>
			{
				// A missing unit or a player unit returns to the heroine menu. Any other unit
				// returns to the merit unit list, whose asset list is built as it loads.
				if (_unitVO == null || _unitVO.player_unit_flg)
				{
					HeroineMenuScene.Load();
					return;
				}
				SceneLoader.Instance.LoadSceneAsync("MeritUnitSelect", controller =>
				{
					(controller as MeritUnitSelectSceneController).BuildLoadAsseBundleNameList();
				});
			};
		}

		public void BuildLoadAsseBundleNameList(UnitVO unitVO)
		{
			// Called before the scene enters so that FindAsset in Initialize finds the face icon.
			loadAssetBundleNameList.Add(unitVO.face_icon_image_path);
		}

		public void Initialize(UnitVO unitVO)
		{
			_unitVO = unitVO;
			_unitInfo.SetData(unitVO, FindAsset<Texture2D>(unitVO.face_icon_image_path));
			_meritExpText.text = unitVO.merit_exp + "/" + unitVO.merit_exp_max;
		}

		public void OnClickMeritAbilitiesButton()
		{
			// Copied to a local so that the callbacks use the unit as it was at the time of the
			// tap.
			UnitVO unitVO = _unitVO;
			App.proxy.unitProxy.LoadMeritAbility(unitVO, meritAbilityVO =>
			{
				SceneLoader.Instance.LoadSceneAsync("MeritAbilitiesChange", controller =>
				{
					(controller as MeritAbilitiesChangeSceneController).BuildLoadAsseBundleNameList(unitVO, meritAbilityVO);
				}, controller =>
				{
					(controller as MeritAbilitiesChangeSceneController).Initialize(unitVO, meritAbilityVO);
				});
			});
		}

		public void OnClickMeritStatusesButton()
		{
			UnitVO unitVO = _unitVO;
			App.proxy.unitProxy.LoadMeritBonus(unitVO, meritBonusVO =>
			{
				SceneLoader.Instance.LoadSceneAsync("MeritStatusesChange", controller =>
				{
					(controller as MeritStatusesChangeSceneController).BuildLoadAsseBundleNameList(unitVO);
				}, controller =>
				{
					(controller as MeritStatusesChangeSceneController).Initialize(unitVO, meritBonusVO);
				});
			});
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
