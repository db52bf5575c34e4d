/*
 * Summarises one group chat: its id, name, owner name, member count and own status.
 */
namespace Jalriren.VO {
	public class GroupChatVO {
		public int id;
		public string name;
		public string owner_name;
		public int members_count;
		public int my_status;
	}
}
