using Jalriren.VO;

namespace Scenes.ExpeditionMenu.Result
{
	/// <summary>
	/// FriendCandidateVO.friend_status values, named as the candidate rows read them.
	/// </summary>
	public static class FriendStatus
	{
		public const int Linkable = FriendCandidateVO.NONE;
		public const int SentOffer = FriendCandidateVO.SEND_OFFER;
		public const int FriendLimit = FriendCandidateVO.FULL_OFFER;
		public const int Friend = FriendCandidateVO.FRIEND;
	}
}
