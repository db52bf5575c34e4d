/*
 * Describes one group chat member: role flags, player, login state, and status, 1 for applicant or
 * 2 for member.
 */
namespace Jalriren.VO {
	public class GroupChatMemberVO {
		public static int STATUS_APPLICATION = 1;
		public static int STATUS_MEMBER = 2;

		public int group_chat_id;
		public bool owner_flg;
		public bool sub_leader_flg;
		public PlayerVO playerVO;
		public bool player_login;
		public int status;
	}
}
