using UnityEngine;
using Jalriren.VO;

namespace Jalriren.VO {
	/// <summary>
	/// フレンドリスト用
	/// </summary>
	public class FriendVO
	{
		/// <summary>
		/// フレンド申請1
		/// </summary>
		public const int NONE = 1;

		/// <summary>
		/// フレンド申請2
		/// </summary>
		public const int SEND_OFFER = 2;

		/// <summary>
		/// フレンド申請3
		/// </summary>
		public const int FULL_OFFER = 3;

		/// <summary>
		/// フレンド成立
		/// </summary>
		public const int FRIEND = 4;

		/// <summary>
		/// フレンドステータス
		/// </summary>
		public int friend_status;

		/// <summary>
		/// フレンド申請テーブルID
		/// </summary>
		public int				friend_id;

		/// <summary>
		/// フレンドのプレイヤーID
		/// </summary>
		public int				friend_player_id;

		/// <summary>
		/// Texture starts null until it is loaded; the other objects start non-null.
		/// </summary>
		public Texture2D		friend_face_icon;
		public PlayerVO			friend_player_vo		= new PlayerVO();
		public UnitVO			friend_unit_vo			= new UnitVO();
	}
}
