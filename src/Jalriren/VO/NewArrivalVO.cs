/*
 * Plain set of arrival indicators: mail and friend-offer counts, a notice id, and travel and quest
 * flags.
 */
using LitJson;
using UnityEngine;

namespace Jalriren.VO
{
	public class NewArrivalVO
	{
        public bool is_travel;
		public int mail_count;
		public int friend_offerd_count;
		public int new_notice_id;
        public bool is_quest;
    }
}
