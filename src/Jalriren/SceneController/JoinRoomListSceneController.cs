/*
 * Shows the open rooms for one boss and lets the player join one. Initialize stores the rooms, the
 * EnemyPopVO used for refetching, and the boss name and icon path. onBeforeEnter draws the list
 * and shows a no-match dialog when it is empty. A timer counts seconds since the list was fetched,
 * and each item receives that count to subtract from the server's left_sec. A join either opens
 * the JoinRoom scene or shows a reason dialog and refetches. Refetches also run from the update
 * button and on resume, and they load any missing face icons before the list is rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Jalriren.UI;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.School.Raidmatching;
using System.Collections;
using Jalriren.SceneController.DataInterface;

namespace Jalriren.SceneController
{
	public class JoinRoomListSceneController : SceneControllerBase
	{
		[SerializeField]
		RawImage _bossIconImage;

		string _bossIconPath;

		[SerializeField]
		Text _bossNameText;

		string _bossName;

		[SerializeField]
		Text _recruitNumText;

		[SerializeField]
		BalloonMove _balloonMove;

		[SerializeField]
		Text _balloonSerif;

		/// <summary>
		/// Seconds since the current room list was received. It is reset on entry and on every
		/// reload, and advanced each frame in Update.
		/// </summary>
		float _leftTimeFromAPICalled;

		[SerializeField]
		Texture2D[] _lampTextures;

		List<MatchingVO> _matchingVOs;

		EnemyPopVO _enemyPopVO;

		[SerializeField]
		JoinRoomsScrollView _scrollView;

		#region SceneControllerBase override
		public override string sceneName
		{
			get
			{
				return "JoinRoomList";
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

		public void Initialize(List<MatchingVO> matchingVOs, EnemyPopVO enemyPopVO, string bossName, string bossIconPath)
		{
			_matchingVOs = matchingVOs;
			_enemyPopVO = enemyPopVO;

			_bossName = bossName;
			_bossIconPath = bossIconPath;
		}

		protected override void Update()
		{
			base.Update();

			_leftTimeFromAPICalled += Time.deltaTime;
		}

		#region SceneControllerBase override
		protected override void Awake()
		{
			base.Awake();

			_balloonSerif.text = "他プレイヤーが募集している協力戦一覧です。";

			onBeforeEnter += () =>
			{
				_balloonMove.SetLocalScaleZero();

				_leftTimeFromAPICalled = 0;

				UpdateScrollView();
				_bossNameText.text = _bossName;
				// The boss icon path must have been registered through BuildLoadAsseBundleNameList
				// so that it is present in the map.
				_bossIconImage.texture = assetBundleNameToAssetMap[_bossIconPath] as Texture2D;
				_recruitNumText.text = _matchingVOs.Count.ToString();

				if (_matchingVOs.Count == 0)
				{
					OpenNoMatchiWindow();
				}

			};

			onEnterComplete += () =>
			{
				_balloonMove.StartAnimation();
			};

			onReturnButtonClickDefault = () =>
			{
				SceneLoader.Instance.LoadSceneAsync("SelectRaidParty",
						(SceneControllerBase controller) => {
							var c = (controller as SelectRaidPartySceneController);
							c.BuildLoadAsseBundleNameList();
						},
					null);
			};

		}

		void UpdateScrollView()
		{
			var list = BuildJoinRoomsListItemVOs();
			_scrollView.Init(list);
		}

		List<JoinRoomsListItemVO> BuildJoinRoomsListItemVOs()
		{
			var list = new List<JoinRoomsListItemVO>();

			foreach (var matchingVO in _matchingVOs)
			{
				list.Add(BuildJoinRoomsListItemVO(matchingVO));
			}

			return list;
		}

		JoinRoomsListItemVO BuildJoinRoomsListItemVO(MatchingVO matchingVO)
		{
			var vo = new JoinRoomsListItemVO();
			vo.matchingVO = matchingVO;
			// Truncated to whole seconds, so 12.7 s becomes 12.
			vo.leftSecFromAPICalled = (int)_leftTimeFromAPICalled;
			vo.lampTextures = _lampTextures;

			vo.onClick = OnClickJoinRoomListItem;

			var textureDic = new Dictionary<string, Texture2D>();

			matchingVO.ownerUnitLists.ForEach(unitVO => {
				// Keeps one texture per distinct face icon path, so a unit shown twice in a party
				// costs only one lookup.
				if (!textureDic.Keys.Contains(unitVO.face_icon_image_path))
				{
					textureDic [unitVO.face_icon_image_path] = assetBundleNameToAssetMap [unitVO.face_icon_image_path] as Texture2D;
				}
			});

			vo.unitIconTextureDic = textureDic;

			return vo;
		}
		#endregion

		public void OnClickJoinRoomListItem(MatchingVO matchingVO)
		{
			// Three outcomes are possible: success with the updated room, failure with a numeric
			// reason, or a failed request.
			App.proxy.matchingProxy.join(
				matchingVO,
				newMatchingVO => {
					SceneLoader.Instance.LoadSceneAsync("JoinRoom",
						(SceneControllerBase c) => {
							var controller =  (c as JoinRoomSceneController);
							controller.BuildLoadAsseBundleNameList(newMatchingVO);
						},
						(SceneControllerBase c) => {
							var controller =  (c as JoinRoomSceneController);
							controller.Initialize(newMatchingVO);
						});
				},
				errorReason => {
					string reason = string.Empty;

					// Codes 1 to 5 map to full, already departed, disbanded, owner absent and not
					// joinable. Any other code shows the dialog without a reason line.
					switch (errorReason)
					{
					case 3:
						reason = "解散済の部屋です";
						break;
					case 2:
						reason = "戦闘出発済の部屋です";
						break;
					case 1:
						reason = "人数が満員に達しています";
						break;
					case 4:
						reason = "主催者不在のため、この募集は取り消されました";
						break;
					case 5:
						reason = "この部屋に参加できません";
						break;
					}
					WindowManager.OpenWithModal(ConfirmWindow.Build("参加できません", reason, () => {
						// Closing the dialog refetches with errored false, so an emptied list then
						// shows the no-match dialog.
						ReloadMatchingVOs(false);
					}, "閉じる"), true);
				},
				www => {
					// When the request itself fails, the list is refetched with errored true,
					// which shows the owner-absent dialog instead of the empty-list check.
					ReloadMatchingVOs(true);
				});
		}

		#region bundle
		public void BuildLoadAsseBundleNameList(List<MatchingVO> matchingVOs, string bossIconPath)
		{
			// Registers the boss icon and every owner unit's face icon, duplicates included, so
			// the lookups made in onBeforeEnter can find them.
			loadAssetBundleNameList.Add(bossIconPath);

			matchingVOs.ForEach(matchingVO => {
				matchingVO.ownerUnitLists.ForEach(unitVO => {
					loadAssetBundleNameList.Add(unitVO.face_icon_image_path);
				});
			});
		}
		#endregion

		protected override void OnApplicationPause(bool pauseStatus)
		{
			// The list is only refetched on resume, that is, when pauseStatus is false.
			if (!pauseStatus)
			{
				ReloadMatchingVOs();
			}
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public void OnClickUpdateButton()
		{
			ReloadMatchingVOs();
		}

		void ReloadMatchingVOs(bool errored = false)
		{
			App.proxy.matchingProxy.LoadEnemyPopList(_enemyPopVO,
				matchingVOs => {
					// The count text and the timer update at once, but the scroll view is redrawn
					// only after the coroutine has loaded any missing icons. A dialog can
					// therefore appear before the rows change.
					_matchingVOs = matchingVOs;
					_leftTimeFromAPICalled = 0;
					_recruitNumText.text = matchingVOs.Count.ToString();

					StartCoroutine(LoadBundleAssetAndUpdateScrollView());

					if (!errored)
					{
						if (_matchingVOs.Count == 0)
						{
							OpenNoMatchiWindow();
						}
					}
					else
					{
						OpenOwnerNotExistWindow();
					}
				});
		}

		void OpenOwnerNotExistWindow()
		{
			WindowManager.OpenWithModal(
				ConfirmWindow.Build(
					"参加できません",
					"募集者不在のため、この募集は取り消されました",
					null, "閉じる"), true);

		}

		void OpenNoMatchiWindow()
		{
			WindowManager.OpenWithModal(
				ConfirmWindow.Build(
					"確認",
					"参加可能な募集が見つかりません\nしばらく時間をおいて再度試してください",
					null, "閉じる"), true);
		}

		IEnumerator LoadBundleAssetAndUpdateScrollView()
		{
			foreach (var matchingVO in _matchingVOs)
			{
				foreach (var unitVO in matchingVO.ownerUnitLists)
				{
					// Only icons missing from the map are loaded, one at a time, and each load is
					// awaited before the next starts. The rows are rebuilt only after all of them
					// have loaded.
					if (!assetBundleNameToAssetMap.Keys.Contains (unitVO.face_icon_image_path))
					{
						yield return RecruitRoomSceneController.LoadAssetBundleAsyncDynamic (
							unitVO.face_icon_image_path, assetBundleNameToAssetMap);
					}
				}
			}

			UpdateScrollView();
		}

		public override void Dispose ()
		{
			base.Dispose ();
		}
	}
}
