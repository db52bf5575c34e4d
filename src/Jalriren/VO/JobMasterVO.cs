/*
 * Describes a job entry: name, description, unlocking item code, open and current flags, level,
 * kind, and passive and active ability lists that start empty.
 */
using System.Collections.Generic;

namespace Jalriren.VO {
	public class JobMasterVO {
		public string name;
		public string description;
		public int open_item_code;
		public bool is_open;
		public bool is_current_job;
		public int lv;
		public int kind;
		public List<PassiveStatusVO> passive_master = new List<PassiveStatusVO>();
		public List<ActiveAbilityVO> active_master = new List<ActiveAbilityVO>();
	}
}
