/*
 * Pairs an ability with one unit it could target, plus an ally unit, and stores all three as
 * given.
 */
using Jalriren.VO;

namespace Jalriren.Battle
{
    /// <summary>
    /// あるアビリティの対象候補1件。敵が対象のとき allyUnitVO は使い手 (並び順の基準)。
    /// </summary>
    public class BattleTargetLow
    {
        public ActiveAbilityVO activeAbilityVO;
        public UnitVOBase unitVOBase;
        public UnitVO allyUnitVO;

        public BattleTargetLow(ActiveAbilityVO activeAbilityVO, UnitVOBase unitVOBase, UnitVO allyUnitVO)
        {
            this.activeAbilityVO = activeAbilityVO;
            this.unitVOBase = unitVOBase;
            this.allyUnitVO = allyUnitVO;
        }
    }
}
