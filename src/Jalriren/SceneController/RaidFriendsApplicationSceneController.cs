using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Result;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// After a raid: the other players as friend candidates. Ticked candidates get a friend request; next
	/// returns to the raid menu.
	/// </summary>
	public class RaidFriendsApplicationSceneController : SceneControllerBase
	{
		[SerializeField]
		private FriendCandidatesScrollView _friendCandidatesScrollView;
		[SerializeField]
		private Text _friendCountText;
		[SerializeField]
		private Button _applicationButton;

		private readonly List<FriendCandidateVO> _selected = new List<FriendCandidateVO>();
		private PaymentShopVO _paymentShopVO;

		public override string sceneName
		{
			get { return "RaidFriendsApplication"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Fullscreen; }
		}

		/// <summary>
		/// Queues the candidates' support unit face icons.
		/// </summary>
		public void BuildLoadAsseBundleNameList(List<FriendCandidateVO> friendCandidateVOs)
		{
			foreach (FriendCandidateVO vo in friendCandidateVOs)
			{
				string path = vo.support_unit_vo.face_icon_image_path;
				if (!loadAssetBundleNameList.Contains(path))
				{
					loadAssetBundleNameList.Add(path);
				}
			}
		}

		/// <summary>
		/// The PaymentShopVO is the friend-slot extension on sale, kept for when the list is full.
		/// </summary>
		public void Initialize(List<FriendCandidateVO> friendCandidateVOs, PaymentShopVO paymentShopVO, int friendCount, int friendMaxCount)
		{
			_paymentShopVO = paymentShopVO;
			_selected.Clear();
			_friendCountText.text = friendCount + "/" + friendMaxCount;
			var rows = friendCandidateVOs.Select(vo =>
			{
				var row = new FriendCandidatesListItemVO();
				row.friendCandidateVO = vo;
				row.support_face_icon = FindAsset<Texture2D>(vo.support_unit_vo.face_icon_image_path);
				row.onClick = OnClickCandidate;
				return row;
			}).ToList();
			_friendCandidatesScrollView.Init(rows);
			_applicationButton.interactable = false;
		}

		private void OnClickCandidate(FriendCandidateVO vo, bool selected)
		{
			_selected.Remove(vo);
			if (selected)
			{
				_selected.Add(vo);
			}
			_applicationButton.interactable = _selected.Count > 0;
		}

		/// <summary>
		/// Sends one friend request per ticked candidate, then goes on.
		/// </summary>
		public void OnClickApplicationButton()
		{
			var targets = new List<FriendCandidateVO>(_selected);
			_selected.Clear();
			_applicationButton.interactable = false;
			SendOffers(targets, 0);
		}

		private void SendOffers(List<FriendCandidateVO> targets, int index)
		{
			if (index >= targets.Count)
			{
				WindowManager.OpenWithModal(ConfirmWindow.Build(string.Empty, "フレンド申請を送りました", OnClickNextButton, "閉じる"), true);
				return;
			}
			App.proxy.friendProxy.SendOffer(targets[index].player_id, () => SendOffers(targets, index + 1), www => SendOffers(targets, index + 1));
		}

		public void OnClickNextButton()
		{
			SceneLoader.Instance.LoadSceneAsync("RaidMenu");
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
