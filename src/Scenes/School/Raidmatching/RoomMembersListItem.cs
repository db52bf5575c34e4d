/*
 * Shows one member row of the recruit room list. UpdateContent stores the item data, fills the
 * player info and order number, and picks highlight colours by whether the row is the player's
 * own. It shows the kick button only when isJoin is false. A kick click is passed back through the
 * item's callback with the member and order.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.UI;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.Proxy;
using Jalriren.Core.AppLoader;
using Jalriren.Util;

namespace Scenes.School.Raidmatching {
	public class RoomMembersListItem : TableViewCell<RoomMembersListItemVO> {
		/// <summary>
		/// Packed colour values, converted with Utils.ConvertHexToColor, for the background of the
		/// player's own row and of other rows.
		/// </summary>
		private const uint MY_COLOR = 0xFFA8FEFFu;
		private const uint OTHER_COLOR = 0xD5865EFFu;
		[SerializeField]
		private RaidPlayerInfo _raidPlayerInfo = null;
		[SerializeField]
		private Text _orderText = null;
		[SerializeField]
		private Button _kickButton = null;
		[SerializeField]
		private Text _playerNameText = null;
		[SerializeField]
		private Image _back = null;


		private RoomMembersListItemVO _roomMembersListItemVO;

		public RoomMembersListItemVO roomMembersListItemVO {
			get { return _roomMembersListItemVO; }
		}

		public RaidPlayerVO raidPlayerVO {
			get { return _roomMembersListItemVO.raidPlayerVO; }
		}


		public override void UpdateContent(RoomMembersListItemVO roomMembersListItemVO) {
			_roomMembersListItemVO = roomMembersListItemVO;
			SetData();

			if (_roomMembersListItemVO.isSelf) {
				_playerNameText.color = Utils.ConvertHexToColor (0xFFEA00FFu);
				_back.color = Utils.ConvertHexToColor (MY_COLOR);
			} else {
				_playerNameText.color = Color.white;
				_back.color = Utils.ConvertHexToColor (OTHER_COLOR);
			}

			_kickButton.enabled = !roomMembersListItemVO.isJoin;
			_kickButton.gameObject.SetActive (!roomMembersListItemVO.isJoin);
		}

		private void SetData() {
			_raidPlayerInfo.SetData (
				raidPlayerVO.partyUnitVOs,
				roomMembersListItemVO.unitIconTextureDic,
				raidPlayerVO.playerVO.name,
				raidPlayerVO.playerVO.rank);
			_orderText.text = roomMembersListItemVO.order.ToString ();
		}

		/// <summary>
		/// Does nothing when no kick callback was set.
		/// </summary>
		public void OnClickKickButton(){
			if (roomMembersListItemVO.onClickKickButton != null) {
				roomMembersListItemVO.onClickKickButton (raidPlayerVO, roomMembersListItemVO.order);
			}
		}
	}
}
