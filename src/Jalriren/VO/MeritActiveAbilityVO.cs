/*
 * Pairs an active ability with its merit level, maximum level, cost and job code, plus upgradable
 * and downgradable flags; it has no logic.
 */
using LitJson;
using UnityEngine;

namespace Jalriren.VO
{
    public class MeritActiveAbilityVO
    {
        public int merit_level;
        public int max_level;
        public int cost;
        public ActiveAbilityVO currentAbility;
        public bool upgradable;
        public bool downgradable;
        public int job_code;
    }
}
