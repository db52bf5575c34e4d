using Jalriren.VO;

namespace Jalriren.VO {
	/// <summary>
	/// フレンド候補
	/// </summary>
	public class FriendCandidateVO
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

		public int player_id;
		/// <summary>
		/// Player and unit objects start non-null so views can read them before data arrives.
		/// </summary>
		public PlayerVO			player_vo		= new PlayerVO();
		public UnitVO			support_unit_vo	= new UnitVO();
	}
}
