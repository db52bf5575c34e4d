/*
 * Holds one received friend request with the sender's player and unit data and face icon; the two
 * constants are answer values.
 */
using UnityEngine;
using Jalriren.VO;

namespace Jalriren.VO {
	/// <summary>
	/// フレンド申請されたリスト用
	/// </summary>
	public class FriendOfferdVO
	{
		/// フレンド承認:OK
		public const int FRIEND_OFFERD_ANSWER_OK = 0;
		/// フレンド承認:NG
		public const int FRIEND_OFFERD_ANSWER_NG = 1;

		public int				offer_id;
		public int				player_id;
		public int				from_player_id;
		public Texture2D		from_player_face_icon;
		public PlayerVO			from_player_vo			= new PlayerVO();
		public UnitVO			from_player_unit_vo		= new UnitVO();
	}
}
