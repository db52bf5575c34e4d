/*
 * Runs the screen where a unit spends merit experience on one of 18 status rows: HP and MP, eight
 * offense attributes and eight defense attributes. Awake wires the UI once, Initialize supplies
 * the unit and its cost data, and onBeforeEnter draws the unit info, the rows and the experience
 * total. Tapping a row stores its attribute key, moves one shared cursor onto it, and enables the
 * gain button if the row's AbleToGain passes. The gain button opens a modal whose confirm calls
 * GainMerit, which sends the request and, on success, redraws everything and clears the selection.
 */
using System;
using UnityEngine;

using Scenes.UnitMenu.MeritStatusesList;
using Jalriren.UI;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.Util;

namespace Jalriren.SceneController
{
    public class MeritStatusesChangeSceneController : SceneControllerBase
    {
		/// <summary>
		/// Attribute key sent to GainMeritBonus, such as "offense_attr10" for row 5;
		/// ClearSelectedCursor resets it to string.Empty.
		/// </summary>
		private string _selectedMeritStatusAttr;
		/// <summary>
		/// Row object of the current selection, handed to the gain window; null after clearing.
		/// </summary>
		private GameObject _selectedMeritStatusGO;
		/// <summary>
		/// The one cursor instance, created on first tap, reparented under each tapped row and
		/// destroyed when the selection is cleared.
		/// </summary>
		private GameObject _selectedCursorGO;
		[SerializeField]
		private GameObject _selectedCursorPrefab;
		
		/// <summary>
		/// Rows in a fixed order: 0-1 base, 2-9 offense, 10-17 defense. SetMeritStatusesInfo and
		/// OnClickMeritStatusesListItem use the same indices, so all three must stay aligned.
		/// </summary>
		private GameObject[] _meritStatusesListItemGOs = new GameObject[18];

		/// <summary>
		/// Set only by Initialize and read by onBeforeEnter, the click handlers and the return
		/// button, so Initialize must run before the scene is entered.
		/// </summary>
		private UnitVO _unitVO;
		private MeritBonusVO _meritBonusVO;
		
        [SerializeField]
        private CarouselRect _carouselRect;
        [SerializeField]
        private UI.UIIndicator _uiIndicator;
        [SerializeField]
        private GameObject _selectedStatusTabGO;

		[SerializeField]
		private GameObject _gainMeritStatusWindowPrefab;
		
		private GameObject _meritExpGO;
		
		private GameObject _unitInfoGO;
		
		private GameObject _baseGO;
		private GameObject _offenseGO;
		private GameObject _defenseGO;
		
		private ColorOutlinedTextButton _gainMeritButton;
		
		public override string sceneName {
			get {
				return "MeritStatusesChange";
			}
		}
		
		public override string explainText {
			get {
				return string.Empty;
			}
		}
        
        protected override void Awake()
        {
            base.Awake();
			
			// Children are found by name, so the scene hierarchy must keep these object names.
			this._unitInfoGO = this.transform.FindDeep("UnitInfo");
			GameObject unitIconGO = this._unitInfoGO.FindDeep("UnitFaceIconSimple");
            unitIconGO.GetComponent<Jalriren.UI.LongTap>().onLongTap += () => this.OnLongTapUnitIcon();
			
			// 式姫スキル画面のタブをクリックした時の処理を実装
			for (int i = 0; i < _selectedStatusTabGO.transform.childCount; i++) {
				// Copies the loop variable so each tab delegate captures its own index rather than
				// the final value.
				int tmpIndex = i;
				_selectedStatusTabGO.transform.GetChild(tmpIndex).GetComponent<SpriteChangeTab>().onSelectedFunction = delegate {
					this.MoveToOptionalIndex(tmpIndex);
				};
			}

			this._meritExpGO = this.transform.FindDeep("MeritExp");
			
			this._baseGO = this.transform.FindDeep("Base");
			this._offenseGO = this.transform.FindDeep("Offense");
			this._defenseGO = this.transform.FindDeep("Defense");
			
			// Offense and defense rows share child names such as "Strike", so each lookup is
			// scoped under its group object.
			this._meritStatusesListItemGOs[0] = this._baseGO.FindDeep("Hp");
			this._meritStatusesListItemGOs[1] = this._baseGO.FindDeep("Mp");
			this._meritStatusesListItemGOs[2] = this._offenseGO.FindDeep("Strike");
			this._meritStatusesListItemGOs[3] = this._offenseGO.FindDeep("Slash");
			this._meritStatusesListItemGOs[4] = this._offenseGO.FindDeep("Stub");
			this._meritStatusesListItemGOs[5] = this._offenseGO.FindDeep("Fire");
			this._meritStatusesListItemGOs[6] = this._offenseGO.FindDeep("Water");
			this._meritStatusesListItemGOs[7] = this._offenseGO.FindDeep("Wind");
			this._meritStatusesListItemGOs[8] = this._offenseGO.FindDeep("Holy");
			this._meritStatusesListItemGOs[9] = this._offenseGO.FindDeep("Curse");
			this._meritStatusesListItemGOs[10] = this._defenseGO.FindDeep("Strike");
			this._meritStatusesListItemGOs[11] = this._defenseGO.FindDeep("Slash");
			this._meritStatusesListItemGOs[12] = this._defenseGO.FindDeep("Stub");
			this._meritStatusesListItemGOs[13] = this._defenseGO.FindDeep("Fire");
			this._meritStatusesListItemGOs[14] = this._defenseGO.FindDeep("Water");
			this._meritStatusesListItemGOs[15] = this._defenseGO.FindDeep("Wind");
			this._meritStatusesListItemGOs[16] = this._defenseGO.FindDeep("Holy");
			this._meritStatusesListItemGOs[17] = this._defenseGO.FindDeep("Curse");
			
			for (int i = 0; i < 18; i++) {
				// Per-iteration copy, for the same capture reason as the tab loop.
				int tmpValue = i;
				this._meritStatusesListItemGOs[i].GetComponent<MeritStatusesListItem>().onClick = () => this.OnClickMeritStatusesListItem(tmpValue);
			}
			
			this._gainMeritButton = this.transform.FindDeep("GainMeritButton").GetComponent<ColorOutlinedTextButton>();
			
			// Runs on each entry to the scene; the button stays disabled until a row is tapped,
			// and the three redraws dereference _unitVO and _meritBonusVO.
			this.onBeforeEnter += () => {
				this._gainMeritButton.interactable = false;
				
				// 画面遷移時の万が一に備えて、基本ステータスのタブを選択状態にしておく
				this._carouselRect.SetForceIndexPosition(0);
				
				this.SetUnitInfo();
				this.SetMeritStatusesInfo();
				this.SetMeritExp();
			};
			
            // ページが切り替わった時に呼び出されるイベントをセット
            this._uiIndicator.onChangeCurrentPage = delegate(int page) {
                this._selectedStatusTabGO.GetComponent<TabGroup>().SetOptionalTabSelected(page);
            };
			
			// The scene to return to depends on player_unit_flg: a player unit goes to
			// MeritTypeSelect with this unit, any other unit goes to MeritUnitSelect.
			this.onReturnButtonClickDefault = () => {
				if (this._unitVO.player_unit_flg) {
					SceneLoader.Instance.LoadSceneAsync("MeritTypeSelect",	(controller) => {
						var m = controller as MeritTypeSelectSceneController;
						// The first callback registers this unit's assets and the second passes
						// the unit to the next controller's Initialize.
						m.BuildLoadAsseBundleNameList(this._unitVO);
					}, (controller) => {
						var m = controller as MeritTypeSelectSceneController;
						m.Initialize(this._unitVO);
					}, useAnimation: true);
				} else {
					SceneLoader.Instance.LoadSceneAsync("MeritUnitSelect", (controller) => {
						var m = controller as MeritUnitSelectSceneController;
						m.BuildLoadAsseBundleNameList();
					}, (controller) => {
					}, useAnimation: true);
				}
			};
        }
		
		/// <summary>
		/// Must be called before the scene is entered, because onBeforeEnter reads both values
		/// straight away.
		/// </summary>
		public void Initialize(UnitVO unitVO, MeritBonusVO meritBonusVO)
		{
			this._unitVO = unitVO;
			this._meritBonusVO		= meritBonusVO;
		}
		
		private void SetUnitInfo()
		{
			var unitInfo = this._unitInfoGO.GetComponent<UnitInfoGameObject>();
			// The face texture is looked up under the path that BuildLoadAsseBundleNameList added,
			// so that call must have run for this unit.
			unitInfo.SetData(this._unitVO, assetBundleNameToAssetMap[this._unitVO.face_icon_image_path] as Texture2D);
			
			var unitTypeLabel = this._unitInfoGO.FindDeep("Label").FindDeep("Text").GetComponent<UnityEngine.UI.Text>();
			// The label text is chosen by player_unit_flg.
			if (this._unitVO.player_unit_flg) {
				unitTypeLabel.text = "主人公";
			} else {
				unitTypeLabel.text = "式姫";
			}
		}
		
		private void SetMeritStatusesInfo()
		{
			// The third argument sets the row's type: 0 base, 1 offense, 2 defense. The attribute
			// numbers 1, 2, 3, 10, 11, 12, 20 and 21 match the key strings built in
			// OnClickMeritStatusesListItem.
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[0], "HP", 0, this._unitVO.merit_hp, this._unitVO.merit_hp_cap, this._meritBonusVO.merit_hp_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[1], "MP", 0, this._unitVO.merit_mp, this._unitVO.merit_mp_cap, this._meritBonusVO.merit_mp_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[2], "打撃", 1, this._unitVO.merit_offense_attr1, this._unitVO.merit_offense_attr1_cap, this._meritBonusVO.merit_offense_attr1_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[3], "斬撃", 1, this._unitVO.merit_offense_attr2, this._unitVO.merit_offense_attr2_cap, this._meritBonusVO.merit_offense_attr2_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[4], "刺突", 1, this._unitVO.merit_offense_attr3, this._unitVO.merit_offense_attr3_cap, this._meritBonusVO.merit_offense_attr3_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[5], "火", 1, this._unitVO.merit_offense_attr10, this._unitVO.merit_offense_attr10_cap, this._meritBonusVO.merit_offense_attr10_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[6], "水", 1, this._unitVO.merit_offense_attr11, this._unitVO.merit_offense_attr11_cap, this._meritBonusVO.merit_offense_attr11_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[7], "風", 1, this._unitVO.merit_offense_attr12, this._unitVO.merit_offense_attr12_cap, this._meritBonusVO.merit_offense_attr12_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[8], "聖", 1, this._unitVO.merit_offense_attr20, this._unitVO.merit_offense_attr20_cap, this._meritBonusVO.merit_offense_attr20_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[9], "呪", 1, this._unitVO.merit_offense_attr21, this._unitVO.merit_offense_attr21_cap, this._meritBonusVO.merit_offense_attr21_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[10], "打撃", 2, this._unitVO.merit_defense_attr1, this._unitVO.merit_defense_attr1_cap, this._meritBonusVO.merit_defense_attr1_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[11], "斬撃", 2, this._unitVO.merit_defense_attr2, this._unitVO.merit_defense_attr2_cap, this._meritBonusVO.merit_defense_attr2_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[12], "刺突", 2, this._unitVO.merit_defense_attr3, this._unitVO.merit_defense_attr3_cap, this._meritBonusVO.merit_defense_attr3_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[13], "火", 2, this._unitVO.merit_defense_attr10, this._unitVO.merit_defense_attr10_cap, this._meritBonusVO.merit_defense_attr10_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[14], "水", 2, this._unitVO.merit_defense_attr11, this._unitVO.merit_defense_attr11_cap, this._meritBonusVO.merit_defense_attr11_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[15], "風", 2, this._unitVO.merit_defense_attr12, this._unitVO.merit_defense_attr12_cap, this._meritBonusVO.merit_defense_attr12_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[16], "聖", 2, this._unitVO.merit_defense_attr20, this._unitVO.merit_defense_attr20_cap, this._meritBonusVO.merit_defense_attr20_cost);
			this.SetMeritStatusInfo(this._meritStatusesListItemGOs[17], "呪", 2, this._unitVO.merit_defense_attr21, this._unitVO.merit_defense_attr21_cap, this._meritBonusVO.merit_defense_attr21_cost);
		}
		
		private void SetMeritStatusInfo(GameObject go, string title, int statusTypeTitle, int merit, int meritCap, int requirePoint)
		{
			// Passes _unitVO so the row can compare its cost with the unit's merit_exp when
			// AbleToGain is checked.
			go.GetComponent<MeritStatusesListItem>().SetData(title, statusTypeTitle, merit, meritCap, requirePoint, this._unitVO);
		}
		
		private void SetMeritExp()
		{
			// Shows the current value and the maximum as comma-formatted numbers, the maximum
			// prefixed by "/".
			this._meritExpGO.FindDeep("MeritExpValue").GetComponent<UnityEngine.UI.Text>().text = Utils.ConvertIntegerToCommaString(this._unitVO.merit_exp);
			this._meritExpGO.FindDeep("MeritExpMax").GetComponent<UnityEngine.UI.Text>().text = "/" + Utils.ConvertIntegerToCommaString(this._unitVO.merit_exp_max);
		}
		
		/// <summary>
		/// Does nothing without a selection. Otherwise it opens the modal with the unit's current
		/// merit_exp, and the modal's confirm callback runs GainMerit.
		/// </summary>
		public void OnClickGainMeritButton()
		{
			// 入手モーダル表示
			// 選択中のステータス枠がなければ表示しない
			if (this._selectedMeritStatusAttr == string.Empty) {
				return;
			}
			// なければ表示しない
			if (this._selectedMeritStatusGO == null) {
				return;
			}
			
			var gainMeritStatusWindow = GameObject.Instantiate(this._gainMeritStatusWindowPrefab).GetComponent<GainMeritStatusWindow>();
			gainMeritStatusWindow.Initialize(this._selectedMeritStatusGO, this._unitVO.merit_exp, () => this.GainMerit());
			WindowManager.OpenWithModal(gainMeritStatusWindow);
		}
		
		private void GainMerit()
		{
			// Sends the selected key and cost data. The success callback redraws everything from
			// _unitVO and then clears the selection; no failure callback is passed.
			App.proxy.unitProxy.GainMeritBonus(this._unitVO, this._selectedMeritStatusAttr, this._meritBonusVO, () => {
				this.SetUnitInfo();
				this.SetMeritStatusesInfo();
				this.SetMeritExp();
				
				// 選択中のステータス枠などをクリア
				this.ClearSelectedCursor();
				
				// 完了表示
				WindowManager.OpenWithModal(
		            ConfirmWindow.Build("確認", "心技体ポイントを割り振りました", null, "閉じる")
		        );
				
			}, null);
		}
		
		/// <summary>
		/// Maps a row index to its attribute key and row transform; for example, 13 gives
		/// "defense_attr10" and the Fire row under Defense. Any index outside 0-17 throws.
		/// </summary>
		private void OnClickMeritStatusesListItem(int index)
		{
			Transform destParentTransform = null;
			if (index == 0) {
				this._selectedMeritStatusAttr = "hp";
				destParentTransform = this._baseGO.FindDeep("Hp").transform;
			} else if (index == 1) {
				this._selectedMeritStatusAttr = "mp";
				destParentTransform = this._baseGO.FindDeep("Mp").transform;
			} else if (index == 2) {
				this._selectedMeritStatusAttr = "offense_attr1";
				destParentTransform = this._offenseGO.FindDeep("Strike").transform;
			} else if (index == 3) {
				this._selectedMeritStatusAttr = "offense_attr2";
				destParentTransform = this._offenseGO.FindDeep("Slash").transform;
			} else if (index == 4) {
				this._selectedMeritStatusAttr = "offense_attr3";
				destParentTransform = this._offenseGO.FindDeep("Stub").transform;
			} else if (index == 5) {
				this._selectedMeritStatusAttr = "offense_attr10";
				destParentTransform = this._offenseGO.FindDeep("Fire").transform;
			} else if (index == 6) {
				this._selectedMeritStatusAttr = "offense_attr11";
				destParentTransform = this._offenseGO.FindDeep("Water").transform;
			} else if (index == 7) {
				this._selectedMeritStatusAttr = "offense_attr12";
				destParentTransform = this._offenseGO.FindDeep("Wind").transform;
			} else if (index == 8) {
				this._selectedMeritStatusAttr = "offense_attr20";
				destParentTransform = this._offenseGO.FindDeep("Holy").transform;
			} else if (index == 9) {
				this._selectedMeritStatusAttr = "offense_attr21";
				destParentTransform = this._offenseGO.FindDeep("Curse").transform;
			} else if (index == 10) {
				this._selectedMeritStatusAttr = "defense_attr1";
				destParentTransform = this._defenseGO.FindDeep("Strike").transform;
			} else if (index == 11) {
				this._selectedMeritStatusAttr = "defense_attr2";
				destParentTransform = this._defenseGO.FindDeep("Slash").transform;
			} else if (index == 12) {
				this._selectedMeritStatusAttr = "defense_attr3";
				destParentTransform = this._defenseGO.FindDeep("Stub").transform;
			} else if (index == 13) {
				this._selectedMeritStatusAttr = "defense_attr10";
				destParentTransform = this._defenseGO.FindDeep("Fire").transform;
			} else if (index == 14) {
				this._selectedMeritStatusAttr = "defense_attr11";
				destParentTransform = this._defenseGO.FindDeep("Water").transform;
			} else if (index == 15) {
				this._selectedMeritStatusAttr = "defense_attr12";
				destParentTransform = this._defenseGO.FindDeep("Wind").transform;
			} else if (index == 16) {
				this._selectedMeritStatusAttr = "defense_attr20";
				destParentTransform = this._defenseGO.FindDeep("Holy").transform;
			} else if (index == 17) {
				this._selectedMeritStatusAttr = "defense_attr21";
				destParentTransform = this._defenseGO.FindDeep("Curse").transform;
			} else {
				throw new System.Exception("invalid argument");
			}
			
			// コンテナにチェックがついていなければチェックをつける
			if (this._selectedCursorGO == null) {
				// The cursor is created lazily once and then reused by reparenting until
				// ClearSelectedCursor destroys it.
				this._selectedCursorGO = GameObject.Instantiate(this._selectedCursorPrefab);
			}
			this._selectedCursorGO.SetActive(true);
			// Passing false keeps the cursor's local position, so it sits in the same place on
			// every row.
			this._selectedCursorGO.transform.SetParent(destParentTransform, false);
			
			this._selectedMeritStatusGO = this._meritStatusesListItemGOs[index];
			
			// 獲得ボタンのアクティブ判定
			if (destParentTransform.gameObject.GetComponent<MeritStatusesListItem>().AbleToGain()) {
				this._gainMeritButton.interactable = true;
			} else {
				this._gainMeritButton.interactable = false;
			}
		}
		
		/// <summary>
		/// カルーセルの現在位置を指定した番号のページに移動する
		/// </summary>
		public void MoveToOptionalIndex(int index)
		{
			// Returns quietly when no carousel is assigned.
			if (this._carouselRect == null) {
				return;
			}
			this._carouselRect.MoveToOptionalIndex(index);
		}
		
		/// <summary>
		/// Highlights a tab without moving the carousel.
		/// </summary>
		public void SetTabSelected(int index)
		{
			this._selectedStatusTabGO.GetComponent<TabGroup>().SetOptionalTabSelected(index);
		}
		
		protected override void OnQuitCompleteLocal()
		{
			// Disposing on quit also clears the selection and destroys the cursor.
			this.Dispose();
		}
		
		// 選択をクリアする
		private void ClearSelectedCursor()
		{
			this._selectedMeritStatusAttr = string.Empty;
			this._selectedMeritStatusGO = null;
			
			// Nulling the field after Destroy makes the next tap create a fresh cursor.
			GameObject.Destroy(this._selectedCursorGO);
			this._selectedCursorGO = null;
			
			this._gainMeritButton.interactable = false;
		}
		
		public override void Dispose()
		{
			this.ClearSelectedCursor();
			base.Dispose();
		}
		
        public void BuildLoadAsseBundleNameList(UnitVO unitVO)
        {
			// Must be called before this scene loads so that SetUnitInfo can find the face icon in
			// assetBundleNameToAssetMap.
			loadAssetBundleNameList.Add(unitVO.face_icon_image_path);
        }
		
		/// <summary>
		/// A long tap on the face icon opens the unit detail scene; the callback given to it
		/// reloads this scene with the unit's icon in the asset list.
		/// </summary>
		private void OnLongTapUnitIcon()
		{
			// The tap is ignored until Initialize has supplied a unit.
			if (this._unitVO == null) {
				return;
			}
			
			UnitDetailSceneController.Load(this._unitVO, Core.App.core.unitVOs, () => {
				SceneLoader.Instance.LoadSceneAsync(this.sceneName,	(controller) => {
					var m = controller as MeritStatusesChangeSceneController;
					m.BuildLoadAsseBundleNameList(this._unitVO);
				}, (controller) => {
				}, useAnimation: true);
			});
		}
	}
}
