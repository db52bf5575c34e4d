/*
 * Plain result of collecting friend gacha points: points added from friends and from others, a
 * count for each, a point value and a gacha count.
 */
using LitJson;
using UnityEngine;

namespace Jalriren.VO
{
	public class RceivedFriendGachaPointVO
	{
		public bool is_receive;
		public int friend_count;
		public int others_count;
		public int add_point_from_friend;
		public int add_point_from_others;
		public int point;
		public int gacha_count;
	}
}
