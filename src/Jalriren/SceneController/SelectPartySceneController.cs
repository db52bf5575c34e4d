/*
 * Drives the screen where the player picks one of five prepared parties to pair with a chosen
 * rental unit before entering an area. Awake caches the carousel, the enter button and a slot
 * array for every party, and hooks the enter, quit and return events. Initialize must then be
 * called with the parties, the rental and the area; it positions the carousel and fills every slot
 * through SetParty. Pressing enter sends the carousel index to the server, stores the returned
 * field party, and ReloadFieldCallback uses it to load the battle field. Tapping a filled slot
 * opens a unit detail scene, and the showUnitDetail flag keeps this controller from being disposed
 * meanwhile.
 */
using Jalriren.UI;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using Jalriren.Util;

namespace Jalriren.SceneController
{
	public class SelectPartySceneController : SceneControllerBase
	{
		/// <summary>
		/// Number of party members in an area's unit_num that removes the headcount message in
		/// Initialize.
		/// </summary>
		public const int MAX_PARTY_MEMBER = 5;
		public const int MAX_PARTY = 5;
		/// <summary>
		/// Slot position in each _parties entry that always holds the rental unit.
		/// </summary>
		public const int RENTAL_UNIT_INDEX = 4;

		private List<PartyVO> _partyVOList = new List<PartyVO>();
		private PlayerRentalVO _playerRentalVO;
		private AreaVO _areaVO;

		private CarouselRect _partyCarouselRect;
		/// <summary>
		/// One array per party, each with five slot objects; positions 0 to 3 hold the player's
		/// units and position 4 holds the rental.
		/// </summary>
		private List<GameObject[]> _parties = new List<GameObject[]>();
		private Button _enterAreaButton;

		/// <summary>
		/// Filled by the setFieldParty callback and read later by ReloadFieldCallback, so it must
		/// be set before that callback runs.
		/// </summary>
		private List<UnitVO> _fieldPartyUnitVOList = new List<UnitVO>();

		[SerializeField]
		private Scenes.ExpeditionMenu.Solo.AreaListButton areaInfo;
		[SerializeField]
		private Text unitNum;
		[SerializeField]
		private GameObject friendTag;
		[SerializeField]
		private GameObject helperTag;
		[SerializeField]
		private List<Texture2D> aiTypeTextures;

		/// <summary>
		/// True while the unit detail scene is being loaded, so OnQuitCompleteLocal skips Dispose.
		/// </summary>
		private bool showUnitDetail = false;

		public override string sceneName {
			get {
				return "SelectParty";
			}
		}

		public override string bgmName {
			get {
				return "worldmap";
			}
		}

		public override string explainText {
			get {
				return string.Empty;
			}
		}

		public List<PartyVO> partyVOList
		{
			get { return _partyVOList; }
			set { _partyVOList = value; }
		}

		#region Unityコールバック

		protected override void Awake()
		{
			base.Awake();

			this._partyCarouselRect = this.transform.FindDeep("CarouselScrollView").GetComponent<CarouselRect>();
			this._enterAreaButton = this.transform.FindDeep("EnterAreaButton").GetComponent<Button>();

			GameObject[] innerScrolls = new GameObject[MAX_PARTY];
			innerScrolls[0] = this.transform.FindDeep("InnerScrollView1").FindDeep("Party1", true);
			innerScrolls[1] = this.transform.FindDeep("InnerScrollView2").FindDeep("Party2", true);
			innerScrolls[2] = this.transform.FindDeep("InnerScrollView3").FindDeep("Party3", true);
			innerScrolls[3] = this.transform.FindDeep("InnerScrollView4").FindDeep("Party4", true);
			innerScrolls[4] = this.transform.FindDeep("InnerScrollView5").FindDeep("Party5", true);

			for(int i = 0; i < MAX_PARTY; i++)
			{
				// Slot positions do not follow the object names: position 0 is Unit3, 1 is Unit4,
				// 2 is Unit2, 3 is Unit5 and 4 is Unit1.
				var party = new[]
				{
					innerScrolls[i].transform.FindDeep("Unit3", true),
					innerScrolls[i].transform.FindDeep("Unit4", true),
					innerScrolls[i].transform.FindDeep("Unit2", true),
					innerScrolls[i].transform.FindDeep("Unit5", true),
					innerScrolls[i].transform.FindDeep("Unit1", true),
				};
				_parties.Add(party);
			}

			base.onBeforeEnter += () => {
				_partyCarouselRect.SetForceIndexPosition(0);
			};

			// On leaving, the party under the carousel is reported as the current one, and the
			// list the server returns replaces partyVOList before the player's party units are
			// reloaded.
			onBeforeQuit += () => {
				// 現在のパーティー情報を伝える
				Core.App.proxy.unitProxy.UpdateCurrentParty(_partyCarouselRect.currentItemIndex, (List<PartyVO> updatePartyVOList) => {
					this.partyVOList = updatePartyVOList;
					App.proxy.unitProxy.LoadSelfPartyUnits(() =>{
					});
				});
				// ボタン押下可
				_enterAreaButton.interactable = true;
			};

			// Return fetches the rental list first, then loads PlayerRentalList; the first
			// callback names the asset bundles to load and the second fills the scene with the
			// same list and this area.
			this.onReturnButtonClickDefault = () => {
				App.proxy.playerRentalProxy.List((List<PlayerRentalVO> playerRentalVOList) => {
					SceneLoader sceneLoader = SceneLoader.Instance;
					sceneLoader.LoadSceneAsync(
						"PlayerRentalList",
						(controller) => {
							var scene = controller as PlayerRentalListSceneController;
							scene.BuildLoadAssetBundleNameList(playerRentalVOList);
						},
						(controller) => {
							PlayerRentalListSceneController scene = controller as PlayerRentalListSceneController;
							scene.Initialize(playerRentalVOList, _areaVO);
						}, useAnimation: true);
				});
				// ボタン押下可
				_enterAreaButton.interactable = true;
			};
		}
		#endregion

		// 外部から呼び出し
		public void Initialize(List<PartyVO> updatePartyVOList, PlayerRentalVO rentalVO, AreaVO areaVO) {
			this.partyVOList = updatePartyVOList;
			this._playerRentalVO = rentalVO;
			this._areaVO = areaVO;

			// A friend rental shows the friend tag and any other rental shows the helper tag, so
			// exactly one is active.
			if (rentalVO.is_friend) {
				this.friendTag.SetActive(true);
				this.helperTag.SetActive(false);
			} else {
				this.friendTag.SetActive(false);
				this.helperTag.SetActive(true);
			}

			// Both calls move the carousel to the party flagged as current, or to party 0 if none
			// is flagged.
			this._partyCarouselRect.SlideToIndexPosition(GetStartIndex());
			this._partyCarouselRect.SetForceIndexPosition(GetStartIndex());

			@areaInfo.Init(areaVO, false);

			// The message shows one less than unit_num; for example unit_num 4 gives a limit of 3.
			if (_areaVO.unit_num == MAX_PARTY_MEMBER) {
				unitNum.text = string.Empty;
			} else {
				unitNum.text = "パーティ人数は" + (_areaVO.unit_num - 1) + "人までです。";
			}
			this.SetParty(partyVOList);
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		// **********************************************************************
		// ロード
		// **********************************************************************

		/// <summary>
		/// ロードアセットバンドルの一覧を作る
		/// </summary>
		public void BuildLoadAsseBundleNameList(PlayerRentalVO a_playerRentalVO)
		{
			// The list is rebuilt from scratch: faces of units that are in a party, then the
			// rental unit's face.
			loadAssetBundleNameList.Clear();

			// unit
			foreach (UnitVO unitVO in Core.App.core.unitVOs)
			{
				// パーティ編成していない場合はダウンロードしない
				if (!unitVO.in_party)
					continue;
				
				loadAssetBundleNameList.Add(unitVO.face_paper_image_path);
			}
			loadAssetBundleNameList.Add(a_playerRentalVO.unit_vo.face_paper_image_path);
		}

		public void OnClickEnterAreaButton()
		{
			// The button stays disabled until entry succeeds or the error window is closed, which
			// blocks repeated taps.
			_enterAreaButton.interactable = false;
			// Read now so the party sent matches the one visible at the tap, even if the carousel
			// moves while requests run.
			int index = _partyCarouselRect.currentItemIndex;

			App.proxy.playerProxy.Polling(() =>{
				App.proxy.playerRentalProxy.setFieldParty(index, _playerRentalVO, _areaVO.code, (List<UnitVO> fieldPartyVOs) =>{
					this._fieldPartyUnitVOList = fieldPartyVOs;

					// Success continues in ReloadFieldCallback; failure shows an error window that
					// returns to the title screen.
					App.proxy.soloBattleProxy.EnterArea(this._areaVO, ReloadFieldCallback, (WWW www) => {
						WindowManager.OpenWithModal(
							ConfirmWindow.Build("エラー", "遠征開始に失敗しました。\nタイトル画面に戻ります。", () => {
								TapStartSceneController.Load();
								this._enterAreaButton.interactable = true;
							}, "閉じる"), useAnimation: true);
					});
				});
			}, true);
		}

		private void ReloadFieldCallback(AreaVO a_areaVO, SoloBattleFieldVO a_fieldVO, SoloBattleRewardVO a_rewardVO)
		{
			Core.App.core.currentAreaVO = a_areaVO;
			Core.App.core.currentSoloBattleFieldVO = a_fieldVO;
			Core.App.core.currentSoloBattleRewardVO = a_rewardVO;

			// Cached scenes are cleared before the battle field loads, so a later return builds
			// scenes fresh.
			Core.App.sceneLoader.ClearCachedScenes ();
			SoloBattleFieldScene.Load(this._fieldPartyUnitVOList);

			this._enterAreaButton.interactable = true;
		}

		private void SetParty(List<PartyVO> partyVOList) {
			// Sorts in place by ascending index, using index differences as the comparison.
			partyVOList.Sort((a, b) => { return a.index - b.index; });
			// Slots below this index are shown as usable; for example unit_num 3 gives 2, so slots
			// 0 and 1 are white and slots 2 and 3 are grey.
			var unitEnableIndex = this._areaVO.unit_num - 1;
			foreach(var partyVO in partyVOList) {
				// A party's index picks its slot array, so it must lie between 0 and MAX_PARTY
				// minus 1.
				var go = _parties[partyVO.index];
				for (int i = 0; i < 4; i++) {
					UnitVO unitVO = null;
					var unitInfo = this.FindUnitInfo(partyVO.unit_info, i);
					// An entry with no unit_id, or no entry for the slot, leaves unitVO null, and
					// the slot is drawn empty.
					if ( unitInfo != null && unitInfo.ContainsKey("unit_id"))
					{
						var unit_id = unitInfo["unit_id"];
						unitVO = App.core.unitVOs.Find(x => unit_id == x.id);
					}
					SetUnitData(go[i], unitVO, i < unitEnableIndex, partyVO.index);
				}

				// レンタルキャラ
				SetUnitData(go[4], this._playerRentalVO.unit_vo, true, partyVO.index);
			}
		}

		/// <summary>
		/// Returns the first entry whose unit_index equals unitIndex, or null when no entry
		/// matches.
		/// </summary>
		private Dictionary<string, int> FindUnitInfo(List<Dictionary<string, int>> unitInfoList, int unitIndex)
		{
			foreach(var data in unitInfoList) {
				if (data["unit_index"] == unitIndex) {
					return data;
				}
			}
			return null;
		}
			
		private void SetUnitData(GameObject go, UnitVO unitVO, bool unitEnable, int partyIndex)
		{
			Texture2D faceTexture = null;
			// Empty slots get no face texture.
			if (unitVO != null) {
				faceTexture = FindAsset<Texture2D>(unitVO.face_paper_image_path);
			}

			var unitStripe = go.FindDeep("PartyUnit").GetComponent<PartyUnitInfo>();
			unitStripe.SetData(unitVO, faceTexture, aiTypeTextures);
			if (unitEnable) {
				unitStripe.SetPaperColor(Color.white);
			} else {
				// Dark grey marks a slot beyond the area's unit limit.
				unitStripe.SetPaperColor(new Color(0.25f, 0.25f, 0.25f, 1.0f));
			}

			// The UnitParam display is optional in a slot and is set only when both the object and
			// its component exist.
			var unitParam = go.FindDeep("UnitParam", true);
			if (unitParam != null) {
				var uParam = unitParam.GetComponent<global::Scenes.ExpeditionMenu.Solo.UnitParam>();
				if (uParam != null) {
					uParam.Init(unitVO);
				}
			}

			var sliceButton = unitStripe.GetComponent<Button>();
			// Old listeners are removed first, so each SetParty call leaves exactly one tap
			// handler per slot.
			sliceButton.onClick.RemoveAllListeners();
			sliceButton.onClick.AddListener(() => { OnTapUnitStripe(unitVO, partyIndex); });
		}

		protected override void OnQuitCompleteLocal () {
			// While the detail scene is opening, this controller is kept instead of disposed.
			if (showUnitDetail) { return; }
			showUnitDetail = false;
			this.Dispose();
		}

		private void OnTapUnitStripe(UnitVO unitVO, int partyIndex) {
			// Taps on empty slots do nothing.
			if (unitVO == null) {
				return;
			}

			var unitVOList = new List<UnitVO>();
			for(int i = 0 ; i < 4 ; i++) {
				UnitVO targetUnit = null;
				// The party is looked up by list position, which matches its index after
				// SetParty's sort when indexes run from 0 without gaps.
				var unitInfo = this.FindUnitInfo(partyVOList[partyIndex].unit_info, i);
				if ( unitInfo != null && unitInfo.ContainsKey("unit_id"))
				{
					var unit_id = unitInfo["unit_id"];
					targetUnit = App.core.unitVOs.Find(x => unit_id == x.id);
					unitVOList.Add(targetUnit);
				}
			}
			// The rental unit is always appended last, after the party members in slot order.
			unitVOList.Add(this._playerRentalVO.unit_vo);

			this.showUnitDetail = true;
			Core.SceneLoader.Instance.LoadSceneAsync(
				"UnitDetail",
				(controller1) => {
					var scene = controller1 as UnitDetailSceneController;
					scene.BuildLoadAsseBundleNameList(unitVO);
				},
				(controller1) => {
					this.showUnitDetail = false;
					var scene = controller1 as UnitDetailSceneController;
					scene.Initialize(unitVO, unitVOList);
					// Returning from the detail view clears the asset list and reloads this scene
					// by name.
					scene.onReturnButtonClick = () => {
						this.loadAssetBundleNameList.Clear();
						Core.SceneLoader.Instance.LoadSceneAsync(
							"SelectParty");
					};
				}, useAnimation: true);
		}

		/// <summary>
		/// Returns the index of the first party flagged current, or 0 when none is flagged.
		/// </summary>
		private int GetStartIndex(){
			foreach(var vo in this.partyVOList) {
				if (vo.current) {
					return vo.index;
				}
			}
			return 0;
		}
	}
}
