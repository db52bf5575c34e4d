/*
 * Stores one job message body keyed by job code and message type, where types 1, 2 and 10 are
 * battle messages and 21 and 22 travel ones.
 */
namespace Jalriren.VO {
	public class JobMessageMaster {
		public int job_code;
		public int message_type;
		public string body;

		public const int MESSAGE_TYPE_BATTLE_TO_ALLY = 1;
		public const int MESSAGE_TYPE_BATTLE_TO_ENEMY = 2;
		public const int MESSAGE_TYPE_BATTLE_RESULT = 10;
		public const int MESSAGE_TYPE_TRAVEL_LEAVE = 21;
		public const int MESSAGE_TYPE_TRAVEL_BACK = 22;
	}
}
