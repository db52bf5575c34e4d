/*
 * Carries a merit ability total and maximum, together with a list of MeritActiveAbilityVO entries;
 * it has no behavior of its own.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Jalriren.VO
{
    public class MeritAbilityVO
    {
        public int merit_ability_total;
        public int merit_ability_max;
        public List<MeritActiveAbilityVO> active_abilities;
    }
}
