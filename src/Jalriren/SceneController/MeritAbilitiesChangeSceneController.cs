/*
 * Drives the screen where a unit spends merit points to raise or lower the level of its active
 * abilities. On entry it shows the point totals, then a coroutine builds one card per ability into
 * six job-type lists inside a carousel whose pages stay in step with a tab group and a page
 * indicator. Clicking a card moves a shared cursor onto it and enables the gain and lose buttons
 * by that card's rules. Each button opens a modal window whose callback sends the change through
 * the unit proxy, after which the cards and totals are redrawn and the selection is cleared.
 * Initialize and BuildLoadAsseBundleNameList must receive the data before entry, since every card
 * icon is looked up by its path in the loaded asset map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.Core;
using Scenes.UnitMenu.MeritAbilitiesList;
using Scenes.ExpeditionMenu.Battle;
using Jalriren.Util;

namespace Jalriren.SceneController {

	/// <summary>
	/// 心技体能力設定画面のシーンコントローラーです。
	/// </summary>
	public class MeritAbilitiesChangeSceneController : SceneControllerBase {

		/// <summary>
		/// 画面名。
		/// </summary>
		public override string sceneName {
			get {
				return "MeritAbilitiesChange";
			}
		}

		/// <summary>
		/// Set by Initialize and read on entry and after every change, so both must be assigned
		/// before onBeforeEnter runs.
		/// </summary>
		private UnitVO _unitVO;
		private MeritAbilityVO _meritAbilityVO;

		private GameObject _meritTotalGO;

		private GameObject _meritExpGO;

		private GameObject _meritAbilitiesListGO;
		/// <summary>
		/// Six list roots, one per job type; each card goes under the Content child of the root
		/// matching its job_code, and those same Content children are emptied on clear.
		/// </summary>
		[SerializeField]
		private GameObject _cutListGO;
		[SerializeField]
		private GameObject _pierceListGO;
		[SerializeField]
		private GameObject _crushListGO;
		[SerializeField]
		private GameObject _shootListGO;
		[SerializeField]
		private GameObject _magicListGO;
		[SerializeField]
		private GameObject _healListGO;

		[SerializeField]
		private CarouselRect _carouselRect;

		[SerializeField]
		private UIIndicator _uiIndicator;

		[SerializeField]
		private GameObject _selectedCursorPrefab;
		/// <summary>
		/// Created on the first card click and reparented on later clicks; destroyed and nulled by
		/// ClearSelectedCursor.
		/// </summary>
		private GameObject _selectedCursorGO;

		[SerializeField]
		private GameObject _gainMeritAbilityWindowPrefab;

		[SerializeField]
		private GameObject _loseMeritAbilityWindowPrefab;

		/// <summary>
		/// Ability of the card last clicked; null means nothing is selected, which makes the gain
		/// and lose click handlers return early.
		/// </summary>
		private MeritActiveAbilityVO _selectedMeritActiveAbilityVO;

		[SerializeField]
		private GameObject _cautionMeritAbilitiesMaxText;

		private ColorOutlinedTextButton _gainMeritButton;
		private ColorOutlinedTextButton _loseMeritButton;

		[SerializeField]
		private GameObject _meritAbilitiesListItemPrefab;

		[SerializeField]
		private GameObject _skillIconAssetPrefab;
		/// <summary>
		/// Made from the prefab on each entry and destroyed in Dispose; handed to every card and
		/// window that draws a skill icon.
		/// </summary>
		private SkillIconAsset _skillIconAsset;

		[SerializeField]
		private GameObject _selectedJobTabGO;
		/// <summary>
		/// Cards in creation order, so index i matches active_abilities[i] when
		/// SetMeritAbilityItems redraws them.
		/// </summary>
		private List<MeritAbilitiesListItem> _meritAbilitiesListItemList = new List<MeritAbilitiesListItem>();

		protected override void Awake () {
			
			base.Awake ();

			for (var i = 0; i < _selectedJobTabGO.transform.childCount; i++) {
				// Copies the loop variable so each tab's lambda captures its own index; capturing
				// i directly would give every tab the final value, childCount.
				int tmpIndex = i;
				_selectedJobTabGO.transform.GetChild (tmpIndex).GetComponent<SpriteChangeTab> ().onSelectedFunction = 
					() => {
						MoveToOptionalIndex (tmpIndex);
					};
			}

			var meritAbilitiesGO = transform.FindDeep("MeritAbilities");
			_meritTotalGO = meritAbilitiesGO.FindDeep("MeritTotal");
			_meritExpGO = meritAbilitiesGO.FindDeep("MeritExp");

			_gainMeritButton = transform.FindDeep("GainMeritButton").GetComponent<ColorOutlinedTextButton>();
			_loseMeritButton = transform.FindDeep("LoseMeritButton").GetComponent<ColorOutlinedTextButton>();

			// Runs on each entry: the buttons start disabled because no card is selected, the
			// carousel snaps to the first page, then the cards are built over several frames.
			onBeforeEnter += () => {

				_skillIconAsset = Instantiate(_skillIconAssetPrefab).GetComponent<SkillIconAsset>();

				_gainMeritButton.interactable = _loseMeritButton.interactable = false;

				_carouselRect.SetForceIndexPosition(0);

				SetMeritAbilityInfo();

				StartCoroutine(InstantiateMeritAbilities());
			};

			// Keeps the tabs in step when the carousel page changes; the tab callbacks set in the
			// loop above cover the other direction.
			_uiIndicator.onChangeCurrentPage = (page) => {
				_selectedJobTabGO.GetComponent<TabGroup>().SetOptionalTabSelected(page);
			};

			// Returns to the merit type selection scene, giving it the unit so it can build its
			// asset bundle list in the first callback and initialize in the second.
			onReturnButtonClickDefault = () => {

				SceneLoader.Instance.LoadSceneAsync("MeritTypeSelect", (controller) => {

					MeritTypeSelectSceneController sceneController = controller as MeritTypeSelectSceneController;
					sceneController.BuildLoadAsseBundleNameList(_unitVO);
				}, (controller) => {

					MeritTypeSelectSceneController sceneController = controller as MeritTypeSelectSceneController;
					sceneController.Initialize(_unitVO);
				}, true);
			};
		}

		/// <summary>
		/// 画面の初期設定を行います。
		/// </summary>
		public void Initialize(UnitVO unitVO, MeritAbilityVO meritAbilityVO) {

			_unitVO = unitVO;
			_meritAbilityVO = meritAbilityVO;
		}

		/// <summary>
		/// 心技体情報をセットします。
		/// </summary>
		private void SetMeritAbilityInfo() {

			SetMeritAbilityTotal();
			SetMeritExp();
		}

		/// <summary>
		/// 心技体情報の能力カードを生成します。
		/// </summary>
		private IEnumerator InstantiateMeritAbilities() {

			// Removes old cards and any selection first so the Content roots hold only the cards
			// built in this pass.
			ClearAllMeritAbilityItems();

            var count = 0;

			var cutList = _cutListGO.FindDeep("Content");
			var pierceList = _pierceListGO.FindDeep("Content");
			var crushList = _crushListGO.FindDeep("Content");
			var shootList = _shootListGO.FindDeep("Content");
			var magicList = _magicListGO.FindDeep("Content");
			var healList = _healListGO.FindDeep("Content");

			foreach (MeritActiveAbilityVO meritActiveAbilityVO in _meritAbilityVO.active_abilities)
			{
				var listItem = Instantiate(_meritAbilitiesListItemPrefab).transform;
				var listItemScript = listItem.GetComponent<MeritAbilitiesListItem>();

				// The icon texture is looked up by icon_image_path, the same key
				// BuildLoadAsseBundleNameList added to the load list.
				listItemScript.SetData (meritActiveAbilityVO, _unitVO.merit_exp, (Texture2D)assetBundleNameToAssetMap [meritActiveAbilityVO.currentAbility.icon_image_path], _skillIconAsset);
				_meritAbilitiesListItemList.Add (listItemScript);
                
				// All cards share one cursor object, reparented under the clicked card with
				// worldPositionStays false so it takes the card's local layout instead of keeping
				// its old world position.
				listItemScript.onClick = (argMeritActiveAbilityVO, listItemTransform) => {

					_selectedMeritActiveAbilityVO = argMeritActiveAbilityVO;

					if (_selectedCursorGO == null) {
						_selectedCursorGO = Instantiate(_selectedCursorPrefab);
					}

					_selectedCursorGO.SetActive(true);
					_selectedCursorGO.transform.SetParent(listItemTransform, false);

					// Button states are recomputed for the clicked card on every click; for
					// example, a card at level 0 leaves lose disabled.
					_gainMeritButton.interactable = AbleToClickGainButton(listItemTransform.GetComponent<MeritAbilitiesListItem>());
					_loseMeritButton.interactable = AbleToClickLoseButton(listItemTransform.GetComponent<MeritAbilitiesListItem>());
				};

				// Routes the card to the list for its job type; RECOVER goes to the heal list.
				GameObject AbilityListGO = null;
				switch (meritActiveAbilityVO.job_code) {
				case JobType.CUT:
					AbilityListGO = cutList;
					break;
				case JobType.PIERCE:
					AbilityListGO = pierceList;
					break;
				case JobType.CRUSH:
					AbilityListGO = crushList;
					break;
				case JobType.SHOOT:
					AbilityListGO = shootList;
					break;
				case JobType.MAGIC:
					AbilityListGO = magicList;
					break;
				case JobType.RECOVER:
					AbilityListGO = healList;
					break;
				}

				listItem.SetParent(AbilityListGO.transform, false);

				// count is checked before it is incremented, so the first yield comes right after
				// the first card and later ones after every third: for seven abilities, frame one
				// builds card 1, frame two cards 2 to 4, frame three cards 5 to 7.
				if (count % 3 == 0) {
					yield return null;
				}
			    count++;
			}
		}

		/// <summary>
		/// 心技体情報の能力カードセットします。
		/// </summary>
		private void SetMeritAbilityItems() {

			// Redraws existing cards in place rather than rebuilding them, relying on the card
			// list and active_abilities sharing the same order; each card gets the current
			// merit_exp, which refreshes its own gain check.
			for (int i = 0; i < _meritAbilityVO.active_abilities.Count; i++) {
				
				var meritActiveAbilityVO = _meritAbilityVO.active_abilities[i];
				_meritAbilitiesListItemList[i].SetData(meritActiveAbilityVO, _unitVO.merit_exp, (Texture2D)assetBundleNameToAssetMap [meritActiveAbilityVO.currentAbility.icon_image_path], _skillIconAsset);
			}
		}

		/// <summary>
		/// 心技体の習得気力、総所持気力をセットします。
		/// </summary>
		private void SetMeritAbilityTotal() {

			_meritTotalGO.FindDeep("MeritCurrentValue").GetComponent<Text>().text = _meritAbilityVO.merit_ability_total.ToString();
			_meritTotalGO.FindDeep("MeritTotalValue").GetComponent<Text>().text = "/" + _meritAbilityVO.merit_ability_max.ToString();

			// Reaching the cap, e.g. total 10 with max 10, turns the current value yellow and
			// shows the caution text; any other value restores white and hides it.
			if (_meritAbilityVO.merit_ability_total == _meritAbilityVO.merit_ability_max) {

				_meritTotalGO.FindDeep("MeritCurrentValue").GetComponent<Text>().color = Color.yellow;
				_cautionMeritAbilitiesMaxText.SetActive(true);
			} else {

				_meritTotalGO.FindDeep("MeritCurrentValue").GetComponent<Text>().color = Color.white;
				_cautionMeritAbilitiesMaxText.SetActive(false);
			}
		}

		/// <summary>
		/// 所持気力をセットします。
		/// </summary>
		private void SetMeritExp() {
			// Both values go through Utils.ConvertIntegerToCommaString, and the max gets a leading
			// slash like the total display.
			_meritExpGO.FindDeep("MeritExpValue").GetComponent<Text>().text = Utils.ConvertIntegerToCommaString(_unitVO.merit_exp);
			_meritExpGO.FindDeep("MeritExpMax").GetComponent<Text>().text = "/" + Utils.ConvertIntegerToCommaString(_unitVO.merit_exp_max);
		}

		/// <summary>
		/// 選択中のタブを移動する。
		/// </summary>
		/// <param name="index">Index.</param>
		public void MoveToOptionalIndex(int index) {

			// Tabs call this from Awake's callbacks; without a carousel assigned nothing moves.
			if (_carouselRect == null) {
				return;
			}

			_carouselRect.MoveToOptionalIndex (index);
		}

		/// <summary>
		/// 選択中のタブをセットする。
		/// </summary>
		/// <param name="index">Index.</param>
		public void SetTabSelected(int index) {
			_selectedJobTabGO.GetComponent<TabGroup>().SetOptionalTabSelected(index);
		}

		/// <summary>
		/// 選択している能力カードをクリアする
		/// </summary>
		private void ClearSelectedCursor() {

			// Destroys the cursor rather than hiding it, so the next card click creates a new one.
			Destroy(_selectedCursorGO);
			_selectedMeritActiveAbilityVO = null;
			_selectedCursorGO = null;

			_gainMeritButton.interactable = _loseMeritButton.interactable = false;
		}

		/// <summary>
		/// 心技体能力カード全て削除。
		/// </summary>
		private void ClearAllMeritAbilityItems() {

			// The selection is cleared first, which also disables both buttons, because the cards
			// it refers to are about to be destroyed.
			ClearSelectedCursor();

			// Unity defers Destroy to the end of the frame, so destroying children while iterating
			// them does not change the set being enumerated.
			foreach (Transform transform in _cutListGO.FindDeep("Content", true).transform) {
				Destroy(transform.gameObject);
			}

			foreach (Transform transform in _pierceListGO.FindDeep("Content", true).transform) {
				Destroy(transform.gameObject);
			}

			foreach (Transform transform in _crushListGO.FindDeep("Content", true).transform) {
				Destroy(transform.gameObject);
			}

			foreach (Transform transform in _shootListGO.FindDeep("Content", true).transform) {
				Destroy(transform.gameObject);
			}

			foreach (Transform transform in _magicListGO.FindDeep("Content", true).transform) {
				Destroy(transform.gameObject);
			}

			foreach (Transform transform in _healListGO.FindDeep("Content", true).transform) {
				Destroy(transform.gameObject);
			}
		}

		/// <summary>
		/// 習得ボタンを押下可能か判定します。
		/// </summary>
		public bool AbleToClickGainButton(MeritAbilitiesListItem listItem) {

			// A full total blocks gaining on every card, whatever that card's own cost and level.
			if (_meritAbilityVO.merit_ability_total == _meritAbilityVO.merit_ability_max) {
				return false;
			}

			return listItem.AbleToGain();
		}

		/// <summary>
		/// Losing depends only on the card's level, so it stays possible when the total is at its
		/// cap.
		/// </summary>
		public bool AbleToClickLoseButton(MeritAbilitiesListItem listItem) {

			return listItem.AbleToLose();
		}

		/// <summary>
		/// Opens the gain window for the selected ability with the held exp, total and max, and
		/// passes GainMerit as its callback.
		/// </summary>
		public void OnClickGainButton() {

			if (_selectedMeritActiveAbilityVO == null) {
				return;
			}

			var gainMeritAbilityWindow = Instantiate(_gainMeritAbilityWindowPrefab).GetComponent<GainMeritAbilityWindow>();
			gainMeritAbilityWindow.Initialize(_selectedMeritActiveAbilityVO, _unitVO.merit_exp, assetBundleNameToAssetMap[_selectedMeritActiveAbilityVO.currentAbility.icon_image_path], _meritAbilityVO.merit_ability_total, _meritAbilityVO.merit_ability_max, _skillIconAsset, () => {

				GainMerit();
			});

			WindowManager.OpenWithModal(gainMeritAbilityWindow, true);
		}

		/// <summary>
		/// On success from the unit proxy the cards, total and selection are refreshed, then the
		/// held exp, before a result dialog opens; no failure callback is passed.
		/// </summary>
		public void GainMerit() {

			App.proxy.unitProxy.GainMeritActiveAbility(_selectedMeritActiveAbilityVO, _meritAbilityVO, () => {

				UpdateAfterMeritAbilityChanged();

				SetMeritExp();

				WindowManager.OpenWithModal(ConfirmWindow.Build("確認", "心技体ポイントで\n技・術の等級を上げました", null, "閉じる"), true);
			}, null);
		}

		/// <summary>
		/// Same flow as gain but with the lose window, which is not given the held exp.
		/// </summary>
		public void OnClickLoseButton() {

			if (_selectedMeritActiveAbilityVO == null) {
				return;
			}

			var lostMeritAbilityWindow = Instantiate(_loseMeritAbilityWindowPrefab).GetComponent<LoseMeritAbilityWindow>();
			lostMeritAbilityWindow.Initialize(_selectedMeritActiveAbilityVO, assetBundleNameToAssetMap[_selectedMeritActiveAbilityVO.currentAbility.icon_image_path], _meritAbilityVO.merit_ability_total, _meritAbilityVO.merit_ability_max, _skillIconAsset, () => {

				LoseMerit();
			});

			WindowManager.OpenWithModal(lostMeritAbilityWindow, true);
		}

		/// <summary>
		/// After the proxy succeeds, the cards and total are redrawn and the selection cleared
		/// before the result dialog opens.
		/// </summary>
		public void LoseMerit() {

			App.proxy.unitProxy.LoseMeritActiveAbility(_selectedMeritActiveAbilityVO, _meritAbilityVO, () => {

				UpdateAfterMeritAbilityChanged();

				WindowManager.OpenWithModal(ConfirmWindow.Build("確認", "心技体ポイントで\n技・術の等級を下げました", null, "閉じる"), true);
			}, null);
		}

		/// <summary>
		/// 心技体状態変更後、画面を描画する情報更新処理
		/// </summary>
		private void UpdateAfterMeritAbilityChanged() {

			// The selection is cleared last, leaving both buttons disabled until another card is
			// clicked.
			SetMeritAbilityItems();
			SetMeritAbilityTotal();
			ClearSelectedCursor();
		}

		/// <summary>
		/// 今回の画面に必要なassetBundleNameを生成する。
		/// </summary>
		public void BuildLoadAsseBundleNameList(UnitVO unitVO, MeritAbilityVO meritAbilityVO) {
			// Lists the face icon and every ability icon path so the loader fills
			// assetBundleNameToAssetMap with the keys the cards look up.
			loadAssetBundleNameList.Add (unitVO.face_icon_image_path);
			foreach (MeritActiveAbilityVO meritActiveAbilityVO in meritAbilityVO.active_abilities) {
				loadAssetBundleNameList.Add (meritActiveAbilityVO.currentAbility.icon_image_path);
			}
		}
		protected override void OnQuitCompleteLocal() {
			ClearAllMeritAbilityItems();
			Dispose ();
		}
		public override void Dispose ()
		{
			base.Dispose ();

			// Releases the SkillIconAsset instance made on entry; nulling it stops a later Dispose
			// from destroying it again.
			if (_skillIconAsset != null) {
				Destroy (_skillIconAsset.gameObject);
				_skillIconAsset = null;
			}
			_meritAbilitiesListItemList.Clear ();

			ClearAllMeritAbilityItems ();
		}
	}
}
