/*
 * Holds one active ability owned by a unit, as plain data fields plus derived display values.
 * Experience progress comes from the shared table App.core.activeAbilityExpMasters, which is keyed
 * by level and holds the experience total for that level; labels come from the tables in
 * ActiveAbilityDef. Static helpers count how many skills and magics a UnitVO has set and compare
 * those counts with the unit's limits. Two comparison methods order lists by code or by level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Util;
using LitJson;

namespace Jalriren.VO {
    public class ActiveAbilityVO:IPassiveAndActiveVO {
        public int id;                                          //!<ID
        public int code;
        public string kind_name;
        public string name;
        public bool max_level_flg;
        public string description;
        public bool sp_enable;                                  //!<sp_enable
        public bool magic_flg;
        public int mp;                                          //!<MP
        public bool is_set;
        public int exp;                                         //!<EXP
        public int next_exp;
        public int level;
        public int rarity;
        public int kind;
        public int ability_kind;
        public bool icon_enable;
        public int icon_kind;
        public string icon_name;
        public bool equip_useable;
        public int equipment_type;
        public List<int> bonus1_attrs = new List<int>();
        public List<int> bonus2_attrs = new List<int>();
        public bool front_only_flg;
        /// <summary>
        /// Defaults to 1, a key present in ActiveAbilityDef.kind_target and treated as an ally
        /// target by IsAllyTargetKind.
        /// </summary>
        public int target_kind = 1;
        public int charge_type;
        public int recast_sec;
        public int left_msec;
        public bool compose_add;
        public bool compose_upgrade;
        public int compose_upgrade_ratio;
        public bool compose_added;
        public bool compose_upgraded;
        public int index;
        
        public int GetLevel() {
            return level;
        }

        public int GetCode() {
            return code;
        }

        #region Properties
        public string level_label {
            get {
                return "Lv." + level;
            }
        }

        /// <summary>
        /// Experience total for the next level, read from the table at key level+1. A level with no
        /// next entry yields 0, which rest_exp and exp_fill_amount treat as nothing left to fill.
        /// </summary>
        public int total_next_exp {
            get {
                if (App.core.activeAbilityExpMasters.Keys.Contains(level+1)) {
                    return App.core.activeAbilityExpMasters[level+1];
                } else {
                    return 0;
                }
            }
        }
        
        /// <summary>
        /// Experience still needed to reach the next level: with a next total of 250 and exp 175,
        /// this gives 75.
        /// </summary>
        public int rest_exp {
            get {
                if (total_next_exp > 0) {
                    return total_next_exp - exp;
                } else {
                    return 0;
                }
            }
        }
        
        /// <summary>
        /// Progress within the current level as a fraction, measured from the current level's total
        /// rather than from zero. With totals of 100 at the current level and 250 at the next, and
        /// exp 175: (175-100)/(250-100) = 0.5. Both operands are cast to float so the division is
        /// not integer division.
        /// </summary>
        public float exp_fill_amount {
            get {
                if (total_next_exp > 0) {
                    return (float)(exp - App.core.activeAbilityExpMasters[level]) / (float)(total_next_exp - App.core.activeAbilityExpMasters[level]);
                } else {
                    return 0f;
                }
            }
        }
        
        public string ability_kind_label() {
            return ActiveAbilityDef.ability_kind_label(ability_kind);
        }

        public string current_ability_level_label() {
            // A level outside the numeral table returns a fixed fallback label instead of indexing
            // the array.
            if (level >= ActiveAbilityDef.kanji_text.Length || level < 0) return "無";
            return ActiveAbilityDef.kanji_text[level];
        }

        /// <summary>
        /// Returns the numeral one above the current level, so level 3 gives entry 4. A negative
        /// level returns the fixed fallback label.
        /// </summary>
        public string next_ability_level_label() {
            if (level > ActiveAbilityDef.kanji_text.Length-1 || level < 0) return "無";
            return ActiveAbilityDef.kanji_text[level+1];
        }
        /// <summary>
        /// Uses the dictionary indexer, so a target_kind missing from kind_target throws
        /// KeyNotFoundException.
        /// </summary>
        public string ability_target_label() {
            return ActiveAbilityDef.kind_target[target_kind];
        }

        public string icon_image_path {
            get {return Core.AssetBundle.AssetBundlePaths.skill_icon_path + icon_name;}
        }
        #endregion

        /// <summary>
        /// Sets the remaining milliseconds to zero; recast_sec and all other fields are left
        /// unchanged.
        /// </summary>
        public void Reset () {
            left_msec = 0;
        }

        /// <summary>
        /// Splits target kinds into ally (1, 2, 3, 4, 6) and enemy (10, 11). Any other value is
        /// logged as an error and reported as not an ally.
        /// </summary>
        public bool IsAllyTargetKind()
        {
            switch ( target_kind) {
                case 1:
                case 2:
                case 3:
                case 4:
                case 6:
                    return true;
                case 10:
                case 11:
                    return false;
                default:
                    Debug.logger.LogError ("Error", "[TaretSelector.IsAllyTargetKind] target_kind is unknown");
                    break;
            }
            return false;
        }

        /// <summary>
        /// Counts abilities that are set and do not have magic_flg. A unit with a null ability list
        /// counts as 0.
        /// </summary>
        public static int GetEquipSkillsNum(UnitVO unitVO) {
            int num = 0;
            if (unitVO.active_abilities != null) {
                num = unitVO.active_abilities.Count(activeAbilityVO => !activeAbilityVO.magic_flg && activeAbilityVO.is_set);
            }
            return num;
        }

        /// <summary>
        /// Reports the limit as reached once the set count is at or above skill_limit_count: with a
        /// limit of 4, both 4 and 5 set abilities give true.
        /// </summary>
        public static bool IsEquipSkillsLimitCount(UnitVO unitVO) {
            return (GetEquipSkillsNum(unitVO) >= unitVO.skill_limit_count);
        }

        /// <summary>
        /// Same count as GetEquipSkillsNum, but for set abilities that have magic_flg.
        /// </summary>
        public static int GetEquipMagicsNum(UnitVO unitVO) {
            int num = 0;
            if (unitVO.active_abilities != null) {
                num = unitVO.active_abilities.Count(activeAbilityVO => activeAbilityVO.magic_flg && activeAbilityVO.is_set);
            }
            return num;
        }

        public static bool IsEquipMagicsLimitCount(UnitVO unitVO) {
            return (GetEquipMagicsNum(unitVO) >= unitVO.magic_limit_count);
        }

        /// <summary>
        /// Comparison for List.Sort. A negative result puts x first, so lower codes come first.
        /// </summary>
        public static int CodeAscending (ActiveAbilityVO x, ActiveAbilityVO y) {
            return x.code - y.code;
        }

        /// <summary>
        /// Orders by level ascending and breaks ties by code: level 2/code 9 sorts before level
        /// 2/code 12, and both sort before level 3.
        /// </summary>
        public static int LevelAsceding (ActiveAbilityVO x, ActiveAbilityVO y) {
            if (x.level == y.level) return (x.code - y.code);
            return x.level - y.level;
        }
    }
}
