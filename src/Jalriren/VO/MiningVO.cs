/*
 * Plain data for one mining point: ids, a 2D position, and treasure-box and quest flags.
 */
using LitJson;
using UnityEngine;

namespace Jalriren.VO
{
	public class MiningVO
	{
		public int id;
		public int code;
		public Vector2 position;
		public bool treasure_box;
		public bool quest_flg;
	}
}
