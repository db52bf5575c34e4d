using System.Collections.Generic;

namespace Jalriren.VO
{
	/// <summary>
	/// Master row of one active ability (a value of GameInfoVO.active_abilities, keyed by its code).
	/// </summary>
	public class ActiveAbilityMasterVO
	{
		public int kind;
		public string kind_name;
		public int level;
		public int ability_kind;
		public int target_kind;
		public List<int> bonus1_attrs = new List<int>();
		public List<int> bonus2_attrs = new List<int>();
		public string description;
		public int equipment_type;		// 0:制限なし 1:刀 2:槍 3:斧 4:弓 5:扇
		public string icon_name;
		public bool magic_flg;
		public int mp;
		public int recast_sec;

		public string level_label
		{
			get { return "Lv." + level; }
		}
	}
}
