/*
 * Names a battle effect asset and records whether it plays on a single target or on an area.
 */
namespace Jalriren.VO {
    public class BattleEffectVO {
        public const int EFFECT_TYPE_SINGLE = 1;
        public const int EFFECT_TYPE_AREA = 2;

        public string name;
        public string path;
        public int type;

        /// <summary>
        /// Assigns all three fields from the other instance. Reassigning a field on either object
        /// afterwards does not affect the other.
        /// </summary>
        public void Copy(BattleEffectVO a_battleEffectVO) {
            name = a_battleEffectVO.name;
            path = a_battleEffectVO.path;
            type = a_battleEffectVO.type;
        }
    }
}
