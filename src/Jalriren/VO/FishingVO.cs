/*
 * Identifies a fishing spot by code and by its start and end positions.
 */
using UnityEngine;

using Jalriren.VO;

namespace Jalriren.VO {
	public class FishingVO
	{
		public int id;
		public int code;
		public Vector2 start_position;
		public Vector2 end_position;
	}
}
