/*
 * Lists pending friend requests with each sender's face icon and lets the player accept or reject
 * each one. Load fetches the request list and then the friend list, and loads the scene with both.
 * The first scene callback lists each sender's icon bundle, and the second builds the view,
 * filling in icons from the loaded assets. Answering a request sends it to the server and shows
 * the result in a window that is given LoadOffer, which refetches both lists into the same scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scenes.FriendMenu.OfferdList;
using Scenes.FriendMenu;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.UI;

namespace Jalriren.SceneController
{
	public class OfferdListSceneController : SceneControllerBase
	{
		public override string sceneName
		{
			get
			{
				return "OfferdList";
			}
		}

		public override string explainText
		{
			get
			{
				return string.Empty;
			}
		}

		public Text friendNum;
		public OfferdListScrollView scrollView;
		public SortButton sortButton;
		[SerializeField]
		private Text _currentNum;
		[SerializeField]
		private Text _maxNum;

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = FriendMenuSceneController.Load;
		}

		public static void Load()
		{
			// The calls are nested so the friend list is requested only after the request list
			// arrives, and the scene loads with both.
			App.proxy.friendProxy.OfferdList((List<FriendOfferdVO> friendOfferedVOList) =>
			{
				App.proxy.friendProxy.FriendList((List<FriendVO> friendVOList) =>
				{
					LoadScene(friendOfferedVOList, friendVOList);
				});
			});
		}

		private static void LoadScene(List<FriendOfferdVO> friendOfferdVOList, List<FriendVO> friendVOList)
		{
			SceneLoader.Instance.LoadSceneAsync("OfferdList", (SceneControllerBase c) =>
			{
				var scene = c as OfferdListSceneController;
				scene.BuildAssetNameList(friendOfferdVOList);
			}, (SceneControllerBase c) =>
			{
				var scene = c as OfferdListSceneController;
				scene.Initialize(friendOfferdVOList, friendVOList);
			}, true);
		}

		public void Initialize(List<FriendOfferdVO> friendOfferdVOList, List<FriendVO> friendVOList)
		{
			//申請数表示
			var offerCount = friendOfferdVOList.Count;
			friendNum.text = offerCount.ToString();
			// With no requests, a modal carrying FriendMenuSceneController.Load is shown, but the
			// rest of Initialize still runs with the empty list.
			if (offerCount == 0)
			{
				ShowEmpty();
			}
			//アイコン
			foreach (var friendOfferdVO in friendOfferdVOList)
			{
				// Icons come from the assets loaded for the names that BuildAssetNameList listed.
				// A path missing from the map gives a null icon.
				friendOfferdVO.from_player_face_icon = GetSupportUnitTexture(friendOfferdVO.from_player_unit_vo);
			}

			scrollView.Init(friendOfferdVOList);
			_currentNum.text = friendVOList.Count.ToString();
			_maxNum.text = "/" + App.core.playerVO.friend_max_num.ToString();
		}

		/// <summary>
		/// 申請が0件の場合はダイアログを出しフレンド一覧に返す
		/// </summary>
		public void ShowEmpty()
		{
			var window = ConfirmWindow.Build(string.Empty, "フレンド申請はありません", FriendMenuSceneController.Load, "閉じる");
			WindowManager.OpenWithModal(window);
		}

		//アイコンデータ登録
		public void BuildAssetNameList(List<FriendOfferdVO> friendOfferdVOList)
		{
			foreach (var friendOfferdVO in friendOfferdVOList)
			{
				loadAssetBundleNameList.Add(friendOfferdVO.from_player_unit_vo.face_icon_image_path);
			}
		}

		public void OnClickOfferdAnswerButton(int offerdId, int answerType)
		{
			App.proxy.friendProxy.AnswerOffer(offerdId, answerType, () =>
			{
				//OKボタン表示
				string returnStr = string.Empty;

				// As the case comments say, 0 accepts and 1 rejects. Any other value leaves the
				// message empty.
				switch (answerType)
				{
					//認諾
					case 0:
						returnStr = "フレンド申請を許可しました";
						break;
					//拒否
					case 1:
						returnStr = "フレンド申請を拒否しました";
						break;
				}
				var window = ConfirmWindow.Build("確認", returnStr, LoadOffer, "閉じる");
				WindowManager.OpenWithModal(window);
			});
		}

		protected override void OnQuitCompleteLocal()
		{
			base.Dispose ();
		}

		private void LoadOffer()
		{
			App.proxy.friendProxy.OfferdList((List<FriendOfferdVO> friendOfferdVOList) =>
			{
				App.proxy.friendProxy.FriendList((List<FriendVO> vos) =>
				{
					Initialize(friendOfferdVOList, vos);
					// Initialize refills the view without loading the scene again.
					CallOnBeforeEnter();
				});
			});
		}

		private UnityEngine.Texture2D GetSupportUnitTexture(UnitVO unitVO)
		{
			UnityEngine.Object face_icon;
			if (assetBundleNameToAssetMap.TryGetValue(unitVO.face_icon_image_path, out face_icon))
			{
				return (UnityEngine.Texture2D)face_icon;
			}
			return null;
		}
	}
}
