using Jalriren.VO;
using Scenes.ExpeditionMenu.Battle;
using UnityEngine;

namespace Jalriren.Battle.Unit
{
    /// <summary>
    /// 戦闘画面のユニット1体。ダメージ・回復の数字 (PopNumEmitter) と揺れ (ShakedUnit) を出す。
    /// 揺れは子の "Body" を動かす (ShakedUnit は待機中に位置を原点へ戻すため)。
    /// </summary>
    public class BattleUnitBase : MonoBehaviour
    {
        public UnitVOBase unitVOBase;

        private PopNumEmitter _popNumEmitter;
        private ShakedUnit _shakedUnit;

        public virtual void Init(UnitVOBase a_unitVOBase, BattleNumAsset a_numAsset)
        {
            unitVOBase = a_unitVOBase;
            var body = new GameObject("Body");
            body.transform.SetParent(transform, false);
            _shakedUnit = body.AddComponent<ShakedUnit>();
            _popNumEmitter = body.AddComponent<PopNumEmitter>();
            _popNumEmitter.Init(a_numAsset);
        }

        /// <summary>行動1件の効果を見せる: ヒットごとの数字、ダメージなら揺れ。miss は数字を出さない。</summary>
        public void ShowEffect(BattleTargetVO a_target, bool a_playerSide, bool a_own)
        {
            if (_popNumEmitter == null || a_target.miss)
            {
                return;
            }
            var count = a_target.hp_value.Count;
            for (int i = 0; i < count; i++)
            {
                if (a_target.hp_type == BattleInfo.EffectInfo.TYPE_RECOVERY)
                {
                    _popNumEmitter.PopRecoveryHP(a_target.hp_value[i], a_playerSide);
                }
                else
                {
                    _popNumEmitter.PopDamage(a_target.hp_value[i], count, i, a_target.critical, a_playerSide, a_own);
                    _shakedUnit.StartShake();
                }
            }
            foreach (var mp in a_target.mp_value)
            {
                _popNumEmitter.PopRecoveryMP(mp, a_playerSide);
            }
        }
    }

    /// <summary>味方 (他のプレイヤーを含む) のユニット。</summary>
    public class PlayerBattleUnit : BattleUnitBase
    {
    }

    /// <summary>自分のユニット。</summary>
    public class OwnBattleUnit : PlayerBattleUnit
    {
    }

    /// <summary>敵ユニット。</summary>
    public class EnemyBattleUnit : BattleUnitBase
    {
        public EnemyUnitVO enemyUnitVO;

        public override void Init(UnitVOBase a_unitVOBase, BattleNumAsset a_numAsset)
        {
            base.Init(a_unitVOBase, a_numAsset);
            enemyUnitVO = a_unitVOBase as EnemyUnitVO;
        }
    }
}
