/*
 * Describes one enemy encounter group: rewards, drops, timing values in milliseconds and the enemy
 * units, where each Enemy carries its attacks keyed by number, its AI tables and optional extra or
 * mutant spawn settings. Enemy starts with empty attack and AI dictionaries so callers can add
 * entries without null checks, while the other collections and the extra and mutant info objects
 * stay null until assigned.
 */
using System.Collections.Generic;

using Jalriren.VO;

namespace Jalriren.VO {
	public class EnemyGroupVO
	{
		public int id;
		public int code;
		public int level;
		public int exp;
		public int money;
		public string bgm_path;
		public List<DropItem> drop_item_array;
		public int base_speed_msec;
		public int base_agility;
		public int diff_agility_msec;
		public int cap_speed_msec;
		public int init_delay_msec;
		/// <summary>
		/// Not initialised here, so it is null until the group is filled in.
		/// </summary>
		public List<Enemy> enemy_units;
	}

	public class DropItem
	{
		public int item_index;
		public int code;
		public string name;
		public int drop_ratio;
		public string description;
		public bool first_drop;
	}

	public class Attack
	{
		public string name;
		public string kind;
		public int kind_i;
		public int power;
		public int range;
		public string effect_name;
		public int poison_ratio;
		public int poison_damage;
		public int poison_duration_sec;
		public int poison_dot_per_sec;
		public int stun_ratio;
		public int stun_duration_sec;
		public int stink_ratio;
		public int stink_duration_sec;
		public int silence_ratio;
		public int silence_duration_sec;
		public int knockback_ratio;
		public int bind_ratio;
		public int bind_duration_sec;
		public int weaken_ratio;
		public int weaken_duration_sec;
		public bool stance_ai;
		public int stance_sec;
		public bool stance_stunable;
		public string stance_prepare_name;
	}

	public class ExtraInfo
	{
		public int pattern;
		public int hp_ratio;
		public int after_sec;
		public int target_battle_index;
		public int pop_limitter;
	}

	/// <summary>
	/// Field names differ from ExtraInfo (hpRatio vs hp_ratio, afterSec vs after_sec), so data
	/// mapped by name must use these exact spellings.
	/// </summary>
	public class MutantInfo
	{
		public int pattern;
		public int hpRatio;
		public int afterSec;
		public int target_battle_index;
		public bool	loopSec;
		public string preface;
	}

	public class Enemy
	{
		public int enemy_unit_code;
		public int id;
		public int code;
		public string size;
		public string name;
		public int max_hp;
		public int poison_resistance_ratio;
		public int stun_resistance_ratio;
		public int anti_regene_resistance_ratio;
		public string chip_path;
		public string thumb_small_path;
		public string thumb_large_path;
		public int per_msec;
		public int regene_value;
		public int regene_u50_value;
		public int regene_u25_value;
		public int regene_per_sec;
		/// <summary>
		/// Keyed by an integer attack number and created empty by the constructor.
		/// </summary>
		public Dictionary<int, Attack> attacks;
		public Dictionary<string, int> ais;
		public Dictionary<string, int> ai_u50s;
		public Dictionary<string, int> ai_u25s;
		public int total_defense_attr1;
		public int total_defense_attr2;
		public int total_defense_attr3;
		public int total_defense_attr10;
		public int total_defense_attr11;
		public int total_defense_attr12;
		public int total_defense_attr20;
		public int total_defense_attr21;
		public int total_resistance_attr1;
		public int total_resistance_attr2;
		public int total_resistance_attr3;
		public int total_resistance_attr10;
		public int total_resistance_attr11;
		public int total_resistance_attr12;
		public int total_resistance_attr20;
		public int total_resistance_attr21;

		public int battle_index;
		public int pos;
		public bool extra;
		public ExtraInfo extra_info;
		public bool mutant_origin;
		public bool mutant;
		public MutantInfo mutant_info;

		/// <summary>
		/// Creates the four dictionaries so a new Enemy can be populated by Add or the indexer at
		/// once; the lists and info objects are left null.
		/// </summary>
		public Enemy()
		{
			attacks = new Dictionary<int, Attack>();
			ais = new Dictionary<string, int>();
			ai_u50s = new Dictionary<string, int>();
			ai_u25s = new Dictionary<string, int>();
		}
	}
}
