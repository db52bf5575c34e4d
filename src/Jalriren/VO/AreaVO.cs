/*
 * Describes one area: its entry requirements, time and unit limits, quests and legion match
 * settings. A few properties turn these values into display strings.
 */
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Util;

namespace Jalriren.VO {
    public class AreaVO {
        public int id;
        public int code;
        public int region_code;
        public int field_map_bg_code;
        public string name;
        public int required_ap;
        public int timelimit_min;
        public bool catalog_reward;
        public bool solo_battle_flg;
        public int start_story_code;
        public bool open_region_flg;
        public int unit_num;
        public string description;
        public int instance_num;
        public bool enable;
        public bool weekly_flg;
        public bool legion_match;
        public int lm_min_level;
        public int lm_min_member_num;
        public int lm_minutes;
        public string image_path;
        public List<QuestVO> quests;

        public List<string> enemy_names = new List<string>();
        public int required_item_code;
        public string required_item_name;
        public int required_item_num;
        public int exp;
        public int has_required_item_num;
        public int achieved_times;
        public int kind;
        /// <summary>
        /// Values stored in kind.
        /// </summary>
        public const int KIND_NORMAL = 1;
        public const int KIND_BOSS = 2;

        /// <summary>
        /// A limit of zero or less shows the unlimited label; a limit of 30 shows "30分".
        /// </summary>
        public string timelimit_min_str {
            get {
                if (timelimit_min <= 0) {
                    return "無限";
                } else {
                    return timelimit_min + "分";
                }
            }
        }

        /// <summary>
        /// Caps unit_num at 3 for legion use: 5 gives 3, while 2 stays 2.
        /// </summary>
        public int legion_unit_num {
            get {
                return unit_num <= 3 ? unit_num : 3;
            }
        }

        /// <summary>
        /// Appends a fixed suffix to the name only when weekly_flg is set.
        /// </summary>
        public string name_with_weekday {
            get {
                return weekly_flg ? name + " ★封印の祠" : name;
            }
        }

    }
}
