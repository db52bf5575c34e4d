using System.Collections.Generic;

namespace Jalriren.VO
{
	/// <summary>
	/// The solo field entered from an area: its map, music, usable items and points.
	/// </summary>
	public class SoloBattleFieldVO
	{
		public string map_name;
		public string bgm_path;
		public int item_use_count_limit;
		public List<SoloBattlePlayerItemVO> playerItemVOs = new List<SoloBattlePlayerItemVO>();
		public List<SoloBattlePointVO> points = new List<SoloBattlePointVO>();

		/// <summary>
		/// The point of that code, or null.
		/// </summary>
		public SoloBattlePointVO FindPoint(int code)
		{
			return points.Find(p => p.code == code);
		}
	}
}
