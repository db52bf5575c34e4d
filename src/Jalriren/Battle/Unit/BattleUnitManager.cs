using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Battle;
using UnityEngine;

namespace Jalriren.Battle.Unit
{
    /// <summary>
    /// 戦闘画面のユニットを作って持つ。TargetManager と同じ GameObject に置く。
    /// </summary>
    public class BattleUnitManager : MonoBehaviour
    {
        /// <summary>1パーティの最大人数 (画面の並び位置の計算用)。</summary>
        public const int PARTY_SLOT_NUM = 5;

        public GameObject enemyUnitsGO;
        public GameObject playerUnitsGO;
        public BattleNumAsset numAsset;

        /// <summary>味方 (自分のユニットは OwnBattleUnit) と敵のユニットを作る。</summary>
        public void CreateUnits(BattleVO battleVO)
        {
            foreach (var party in battleVO.battle_partyVOs)
            {
                var own = party.player_id == App.core.playerVO.id;
                for (int i = 0; i < party.unitVOs.Count; i++)
                {
                    var unitVO = party.unitVOs[i];
                    var go = new GameObject("PlayerUnit" + unitVO.battle_index);
                    go.transform.SetParent(playerUnitsGO.transform, false);
                    go.transform.localPosition = new Vector3(GetPositionIndex(party, unitVO.current_party_index - 1), 0f, 0f);
                    PlayerBattleUnit unit = own ? go.AddComponent<OwnBattleUnit>() : go.AddComponent<PlayerBattleUnit>();
                    unit.Init(unitVO, numAsset);
                }
            }
            if (battleVO.enemy_unitVOs == null)
            {
                return;
            }
            foreach (var enemyUnitVO in battleVO.enemy_unitVOs)
            {
                var go = new GameObject("EnemyUnit" + enemyUnitVO.battle_index);
                go.transform.SetParent(enemyUnitsGO.transform, false);
                go.transform.localPosition = new Vector3(enemyUnitVO.pos, 1f, 0f);
                go.AddComponent<EnemyBattleUnit>().Init(enemyUnitVO, numAsset);
            }
        }

        public PlayerBattleUnit GetUnitPlayer(int battle_index)
        {
            return playerUnitsGO.GetComponentsInChildren<PlayerBattleUnit>(true)
                .FirstOrDefault(u => u.unitVOBase != null && u.unitVOBase.battle_index == battle_index);
        }

        public EnemyBattleUnit GetUnitEnemy(int battle_index)
        {
            return enemyUnitsGO.GetComponentsInChildren<EnemyBattleUnit>(true)
                .FirstOrDefault(u => u.unitVOBase != null && u.unitVOBase.battle_index == battle_index);
        }

        /// <summary>画面上の並び位置。小さいほど左 (パーティ順、その中はパーティ内の順)。</summary>
        public static int GetPositionIndex(BattlePartyVO partyVO, int indexInParty)
        {
            return (System.Math.Max(partyVO.party_index, 1) - 1) * PARTY_SLOT_NUM + indexInParty;
        }
    }
}
