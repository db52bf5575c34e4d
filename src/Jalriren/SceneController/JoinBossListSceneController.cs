/*
 * Lists the raid bosses the player can currently join. Load first asks the matching proxy for the
 * list, then loads this scene: the first callback registers every boss icon path for bundle
 * loading, and the second hands the list to Initialize. Before entry, one list item is built per
 * MatchingVO, and each icon is read from assetBundleNameToAssetMap by the same path that was
 * registered. Item callbacks open SelectRaidParty for one boss, open a detail window, or refresh
 * the watch-count label. The random-match button opens SelectRaidParty with the whole list instead
 * of a single boss.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Jalriren.UI;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.School.Raidmatching;
using Scenes.Shared.RaidWatch;

namespace Jalriren.SceneController
{
	/// <summary>
	/// 参加ボス一覧
	/// </summary>
	public class JoinBossListSceneController : SceneControllerBase
	{
		[SerializeField]
		GameObject _raidBossDetailWindowPrefab;

		[SerializeField]
		Texture2D[] _lampTextures;

		List<MatchingVO> _matchingVOs;

		#region SceneControllerBase override
		public override string sceneName
		{
			get
			{
				return "JoinBossList";
			}
		}

		public override DisplayType displayType
		{
			get
			{
				return DisplayType.Main;
			}
		}
		#endregion

		public static void Load()
		{
			// The scene is only loaded inside the success callback, so it never opens before the
			// boss list has arrived.
			App.proxy.matchingProxy.LoadOpenPossibleEnemyList(1,
				matchingVO => {
					SceneLoader.Instance.LoadSceneAsync("JoinBossList",
						(SceneControllerBase c) => {
							var controller =  ( c as JoinBossListSceneController);
							// This callback only fills loadAssetBundleNameList. Initialize in the
							// next callback stores the same list that BuildPopBossesListItemVO
							// later walks to look those icons up.
							controller.BuildLoadAsseBundleNameList(matchingVO);
						},
						(SceneControllerBase c) => {
							var controller =  ( c as JoinBossListSceneController);
							controller.Initialize(matchingVO);
						});
				});
		}

		/// <summary>
		/// Only stores the list. The items are built in onBeforeEnter, so this must have run before
		/// entry, or the foreach there has no list to walk.
		/// </summary>
		public void Initialize(List<MatchingVO> matchingVOs)
		{
			_matchingVOs = matchingVOs;
		}

		[SerializeField]
		BalloonMove _balloonMove;

		[SerializeField]
		Text _balloonSerif;

		[SerializeField]
		RaidBossesScrollView _scrollView;

		[SerializeField]
		Text _resistNum;

		#region SceneControllerBase override
		protected override void Awake()
		{
			base.Awake();

			_balloonSerif.text = "どの協力戦に参加しますか？";

			onBeforeEnter += () =>
			{
				// The balloon starts at zero scale here, so StartAnimation in onEnterComplete
				// animates it from nothing once the scene has entered.
				_balloonMove.SetLocalScaleZero();

				var list = BuildPopBossesListItemVO();
				_scrollView.Init(list);

			};

			onEnterComplete += () =>
			{
				_balloonMove.StartAnimation();
			};

			onReturnButtonClickDefault = () =>
			{
				SceneLoader.Instance.LoadSceneAsync("RaidMenu");
			};

		}

		List<PopBossesListItemVO> BuildPopBossesListItemVO()
		{
			var list = new List<PopBossesListItemVO>();
			foreach (var matchingVO in _matchingVOs)
			{
				var vo = new PopBossesListItemVO();

				vo.matchingVO = matchingVO;
				vo.lampTextures = _lampTextures;
				// The icon must already be in assetBundleNameToAssetMap under icon_path.
				// BuildLoadAsseBundleNameList registers exactly these paths from the same list.
				vo.iconTexture = assetBundleNameToAssetMap[matchingVO.enemyUnitVO.icon_path] as Texture2D;
				vo.onClick = OnClickListItem;

				vo.onClickDetailButton = OnClickRaidBossDetailButton;

				vo.onUpdateResistNum = OnUpdateResistNum;

				list.Add(vo);
			}
			return list;
		}
		#endregion

		void OnClickListItem(MatchingVO matchingVO)
		{
			// Fetches the player's own party units first, then opens SelectRaidParty for this boss
			// only, with a null list and false in the fourth flag, unlike
			// OnClickRandomMatchButton.
			App.proxy.unitProxy.LoadSelfPartyUnitsInfo(
				partyVOs => {
					SceneLoader.Instance.LoadSceneAsync("SelectRaidParty",
						(SceneControllerBase controller) => {
							var c = (controller as SelectRaidPartySceneController);
							c.BuildLoadAsseBundleNameList();
						},
						(SceneControllerBase controller) => {
							var c = (controller as SelectRaidPartySceneController);
							c.Initialize(matchingVO, partyVOs, true, false, null);
						});
				});
		}

		void OnClickRaidBossDetailButton(MatchingVO matchingVO, Texture2D iconTexture)
		{
			var go = Instantiate<GameObject>(_raidBossDetailWindowPrefab);
			var window = go.GetComponent<RaidBossDetailWindow>();
			window.Initialize(matchingVO, iconTexture, _lampTextures, true);
			WindowManager.OpenWithModal(window, true);
		}

		void OnUpdateResistNum()
		{
			// Reads the saved watch codes. For example, 3 stored codes give "登録数\n3/5", and the 5
			// matches the cap enforced in JoinBossesListItem.OnClickResistButton.
			var resistCount = SavableSingleton<RaidWatchCodes>.Instance.codes.Count();
			_resistNum.text = "登録数\n" + resistCount.ToString() + "/5";
		}

		#region bundle
		public void BuildLoadAsseBundleNameList(List<MatchingVO> matchingVOs)
		{
			matchingVOs.ForEach(vo => {
				// No duplicate check is made, so two entries with the same icon path add that path
				// twice.
				loadAssetBundleNameList.Add(vo.enemyUnitVO.icon_path);
			});
		}
		#endregion

		#region SceneControllerBase override
		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
		#endregion

		public void OnClickRandomMatchButton()
		{
			App.proxy.unitProxy.LoadSelfPartyUnitsInfo(
				partyVOs => {
					SceneLoader.Instance.LoadSceneAsync("SelectRaidParty",
						(SceneControllerBase controller) => {
							var c = (controller as SelectRaidPartySceneController);
							c.BuildLoadAsseBundleNameList();
						},
						(SceneControllerBase controller) => {
							var c = (controller as SelectRaidPartySceneController);
							// Random matching passes no boss, true for the fourth flag and the
							// full boss list, so the next scene gets every candidate.
							c.Initialize(null, partyVOs, true, true, _matchingVOs);
						});
				});
		}


		public override void Dispose()
		{
			// Resets the scroll view with an empty list before base disposal, so the table no
			// longer holds this scene's items and their callbacks.
			_scrollView.Init(new List<PopBossesListItemVO>());
			base.Dispose();
		}
	}
}
