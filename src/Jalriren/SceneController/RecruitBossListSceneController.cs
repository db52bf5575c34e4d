/*
 * Lists the raid bosses the player can recruit for. Load fetches the list, then loads the scene:
 * the first callback queues each boss icon path for asset loading and the second passes the list
 * to Initialize. onBeforeEnter builds one item per boss, using the loaded icon textures, and fills
 * the scroll view. Clicking an item loads the player's parties and opens party selection. The
 * detail button opens a modal window. Dispose empties the scroll view and drops the list.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using RSG;

using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;

using Scenes.School.Raidmatching;

namespace Jalriren.SceneController
{
	public class RecruitBossListSceneController : SceneControllerBase
	{
		[SerializeField]
		private GameObject _raidBossDetailWindowPrefab;
		[SerializeField]
		private Texture2D[] _lampTextures;

		/// <summary>
		/// Must be set before onBeforeEnter fires, because BuildPopBossesListItemVO loops over it
		/// and would throw on null.
		/// </summary>
		private List<MatchingVO> _matchingVOs;

		[SerializeField]
		private RaidBossesScrollView _scrollView;
		[SerializeField]
		private BalloonMove _balloonMove;
		[SerializeField]
		private Text _balloonSerif;
		public override string sceneName {
			get {
				return "RecruitBossList";
			}
		}

		public override DisplayType displayType {
			get {
				return DisplayType.Main;
			}
		}

		// ---------------- プロキシ ----------------

		public static void Load()
		{
			App.proxy.matchingProxy.LoadOpenPossibleEnemyList(0, (List<MatchingVO> matchingVO) => {
				// The two callbacks split the work: the first adds the icon paths to load and the
				// second hands the same list to Initialize.
				SceneLoader.Instance.LoadSceneAsync("RecruitBossList", (SceneControllerBase c) => {
					RecruitBossListSceneController scene = c as RecruitBossListSceneController;
					scene.BuildLoadAsseBundleNameList(matchingVO);
				}, (SceneControllerBase c) => {
					RecruitBossListSceneController scene = c as RecruitBossListSceneController;
					scene.Initialize(matchingVO);
				}, true);
			});
		}

		// ---------------- 初期化処理 ----------------
		/// <summary>
		/// initialize
		/// </summary>
		/// <param name="matchingVOs">VO.</param>
		public void Initialize(List<MatchingVO> matchingVOs)
		{
			_matchingVOs = matchingVOs;
		}

		protected override void Awake()
		{
			base.Awake();
			_balloonSerif.text = "どの協力戦を募集しますか？";
			onBeforeEnter += () => {
				_balloonMove.SetLocalScaleZero();
				// Built at enter time because each item needs its texture from
				// assetBundleNameToAssetMap.
				List<PopBossesListItemVO> popBossListItemData = BuildPopBossesListItemVO();
				_scrollView.Init(popBossListItemData);
			};
			onEnterComplete += () => {
				_balloonMove.StartAnimation();
			};
			onReturnButtonClickDefault = () => {
				SceneLoader.Instance.LoadSceneAsync("RaidMenu");
			};
		}

		private List<PopBossesListItemVO> BuildPopBossesListItemVO()
		{
			List<PopBossesListItemVO> popBossesListItemVOList = new List<PopBossesListItemVO>();
			foreach(var matchingVO in _matchingVOs) {
				PopBossesListItemVO data = new PopBossesListItemVO();
				data.matchingVO = matchingVO;
				data.lampTextures = _lampTextures;
				// The key is the same icon_path that BuildLoadAsseBundleNameList added; the `as`
				// cast gives null if the asset is not a Texture2D.
				data.iconTexture = assetBundleNameToAssetMap[matchingVO.enemyUnitVO.icon_path] as Texture2D;
                data.onClick = OnClickListItem;
                data.onClickDetailButton = OnClickRaidBossDetailButton;
				popBossesListItemVOList.Add(data);
			}
			return popBossesListItemVOList;
		}

		/// <summary>募集するレイド戦を選択した時の処理</summary>
		/// <param name="matchingVO"></param>
		private void OnClickListItem(MatchingVO matchingVO)
		{
			// The player's party units are fetched first, and then SelectRaidParty opens with the
			// chosen matching and those parties.
			App.proxy.unitProxy.LoadSelfPartyUnitsInfo((List<PartyVO> partyVOs) => {
				SceneLoader.Instance.LoadSceneAsync("SelectRaidParty", (SceneControllerBase controller) => {
					SelectRaidPartySceneController scene = controller as SelectRaidPartySceneController;
					scene.BuildLoadAsseBundleNameList();
				}, (SceneControllerBase controller) => {
					SelectRaidPartySceneController scene = controller as SelectRaidPartySceneController;
					scene.Initialize(matchingVO, partyVOs, false, false);
				}, true);
			});
		}

		/// <summary>募集するレイド戦の詳細情報を表示する</summary>
		/// <param name="matchingVO"></param>
		/// <param name="iconTexture"></param>
		private void OnClickRaidBossDetailButton(MatchingVO matchingVO, Texture2D iconTexture)
		{
			// A new window is created from the prefab on each click and shown as a modal.
			RaidBossDetailWindow window = Instantiate(_raidBossDetailWindowPrefab).GetComponent<RaidBossDetailWindow>();
			window.Initialize(matchingVO, iconTexture, _lampTextures, false);
			WindowManager.OpenWithModal(window);
		}

		public void BuildLoadAsseBundleNameList(List<MatchingVO> matchingVOs)
		{
			// One path is added per VO, so two bosses with the same icon add it twice.
			matchingVOs.ForEach(vo => {
				loadAssetBundleNameList.Add(vo.enemyUnitVO.icon_path);
			});
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			// Resets the scroll view to an empty list before the data is dropped and the base
			// dispose runs.
			_scrollView.Init(new List<PopBossesListItemVO>());
			_matchingVOs = null;

			base.Dispose();
		}
	}
}
