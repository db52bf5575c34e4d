/*
 * Static lookup tables and numeric constants for active abilities: ability kind codes and their
 * display labels, numerals for ability levels, charge type codes, target kind labels and equipment
 * type labels. ActiveAbilityVO reads these tables to turn its stored integers into display text. A
 * kind code added here needs a matching entry at the same position in kind_label.
 */
using System.Collections.Generic;

namespace Jalriren.VO {
    public class ActiveAbilityDef {
        public const int ABILITY_KIND_NONE = 0;
        public const int ABILITY_KIND_ATTACK = 1;
        public const int ABILITY_KIND_TOLERANCE = 2;
        public const int ABILITY_KIND_HEAL = 3;
        public const int ABILITY_KIND_DRAIN = 4;
        public const int ABILITY_KIND_COVER = 5;
        public const int ABILITY_KIND_PROVOKE = 6;
        public const int ABILITY_KIND_REGEN = 7;
        public const int ABILITY_KIND_HASTE = 8;
        public const int ABILITY_KIND_COUNTER = 9;
        public const int ABILITY_KIND_OFFENSE = 10;
        public const int ABILITY_KIND_RAISE = 11;
        public const int ABILITY_KIND_POISON = 12;
        public const int ABILITY_KIND_DETOXIFY = 13;
        public const int ABILITY_KIND_STUN = 14;
        public const int ABILITY_KIND_STINK = 15;
        public const int ABILITY_KIND_CURE_STINK = 16;
        public const int ABILITY_KIND_BERSERKER = 17;
        public const int ABILITY_KIND_SILENCE = 18;
        public const int ABILITY_KIND_TAUNT = 19;
        public const int ABILITY_KIND_SKIN = 20;
        public const int ABILITY_KIND_REVIVE = 21;
        public const int ABILITY_KIND_REFRESH = 22;
        public const int ABILITY_KIND_BIND = 23;
        public const int ABILITY_KIND_ANTI_REGENE = 24;
        public const int ABILITY_KIND_BLOODBUS = 25;
        public const int ABILITY_KIND_PROTECT = 26;
        public const int ABILITY_KIND_WEAKEN = 27;
        public const int ABILITY_KIND_CRITICAL_UP = 28;
        public const int ABILITY_KIND_HP_BURST = 29;
        /// <summary>
        /// Exclusive upper bound for kind codes. It equals the number of kind_label entries (30),
        /// so the range check in ability_kind_label keeps the array index valid.
        /// </summary>
        private const int ABILITY_KIND_MAX = 30;
        /// <summary>
        /// Returns the label for a kind code by direct array index. A code outside 0..29, such as
        /// -1 or 30, yields the literal string "null" instead of throwing.
        /// </summary>
        public static string ability_kind_label(int a_ability_kind) {
            if ((a_ability_kind < 0) || (a_ability_kind >= ABILITY_KIND_MAX)) {
                 return "null";
            }
            return kind_label[a_ability_kind];
        }
        /// <summary>
        /// Indexed by ABILITY_KIND_* value, so entry order must follow the constant numbering:
        /// index 4 is the label for ABILITY_KIND_DRAIN.
        /// </summary>
        static string[] kind_label = new string[] { "無", "攻撃", "耐性変化", "体力回復", "吸収", "保護", "敵視変化", "再生", "速度変化", "反撃", "攻撃力変化", "復活", "毒", "解毒", "行動停止", "悪臭", "浄化", "忘我", "沈黙", "敵視最大", "護法壁", "双魂", "黙想", "呪縛", "生断", "吸収撃", "抗体", "衰退", "大打撃率変化", "最大HP上昇" };


        /// <summary>
        /// Numerals for levels 0 through 20, indexed by level, with 21 entries in all.
        /// </summary>
        public static string[] kanji_text = new string[] { "零", "壱", "弐", "参", "肆", "伍", "陸", "漆", "捌", "玖", "拾", "拾壱", "拾弐", "拾参", "拾肆", "拾伍", "拾陸", "拾漆", "拾捌", "拾玖", "弐拾" };

        public const int CHARGE_TYPE_NORMAL = 0;
        public const int CHARGE_TYPE_IN_BATTLE = 1;
        public const int CHARGE_TYPE_WAITING = 2;
        /// <summary>
        /// Keyed by target_kind. Only 0, 1, 2, 3, 4, 6, 10 and 11 are present; apart from 0, these
        /// are the values IsAllyTargetKind sorts into ally and enemy groups.
        /// </summary>
        public static Dictionary<int, string> kind_target = new Dictionary<int, string>(){
            {0, "なし"},
            {1, "味方単体"},
            {2, "自パーティ"},
            {3, "味方全体"},
            {4, "自分"},
            {6, "味方単体"},
            {10, "敵単体"},
            {11, "敵全体"},
        };

        /// <summary>
        /// Maps equipment types 1 to 5 to their labels. Any other value, including 0 or a negative,
        /// falls through the switch and keeps the default label set before it.
        /// </summary>
        public static string GetEquipmentType(int equipment_type) {
            string type = "なし";
            switch (equipment_type) {
                case 1:
                    type = "刀を装備";
                    break;
                case 2:
                    type = "槍を装備";
                    break;
                case 3:
                    type = "斧を装備";
                    break;
                case 4:
                    type = "弓を装備";
                    break;
                case 5:
                    type = "扇を装備";
                    break;
            }
            return type;
        }

    }
}
