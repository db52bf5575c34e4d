/*
 * Flat record of how one battle effect landed on a target unit. It is copied from the server's
 * unit data, together with the names of the acting unit and its player.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalriren.Battle;
using Jalriren.Core;
using LitJson;
using Jalriren.Util;

namespace Jalriren.VO {
    public class BattleTargetVO {
        /// <summary>
        /// Field initializers run before this body, so hp_value and mp_value already exist when
        /// values are added. The values are copied element by element into these new lists, so
        /// later changes to the source lists do not reach this record.
        /// </summary>
        public BattleTargetVO(Battle.BattleInfo.Unit a_target, string a_fromName, string a_fromPlayerName, bool a_after_battle_recover) {
            unit_type = a_target.unit_type;
            battle_index = a_target.battle_index;
            foreach(var v in a_target.effect_info.hp_value) {
                hp_value.Add(v);
            }
            foreach(var v in a_target.effect_info.mp_value) {
                mp_value.Add(v);
            }
            hp_type = a_target.effect_info.hp_type;
            mp_type = a_target.effect_info.mp_type;
            critical = a_target.effect_info.critical;
            miss = a_target.effect_info.miss;
            fromName = a_fromName;
            fromPlayerName = a_fromPlayerName;
            effectName = a_target.effect_info.effect_name;
            ability_kind = a_target.effect_info.ability_kind;
            after_battle_recover = a_after_battle_recover;
        }
        public int unit_type;
        public int battle_index;
        public string effectName;
        public List<int> hp_value = new List<int>();
        public int hp_type;
        public List<int> mp_value = new List<int>();
        public int mp_type;
        public string fromName;
        public string fromPlayerName;
        public bool miss;
        public int ability_kind;
        public bool critical;
        public bool after_battle_recover;
    }
}
