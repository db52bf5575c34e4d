/*
 * Tracks the battle unit the player has targeted and keeps the targeted flags in the battle's unit
 * data in step with it. Each frame the left mouse button becomes a click or a long press, and a
 * raycast from the main camera finds the unit under the cursor. A click toggles the target, and a
 * long press raises OnLongTapBattleUnit. Targets can also come from a BattleTargetLow or from
 * automatic choice, and a targeted enemy at zero real_hp is replaced. Assigning currentTarget sets
 * state, whose setter clears all targeted flags before the new target's flag is set.
 */
using Jalriren.Core;
using Jalriren.Util;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Jalriren.VO;

namespace Jalriren.Battle.Unit
{
    public class TargetManager : MonoBehaviour
    {
        /// <summary>
        /// Kind of unit targeted; it is set only by the currentTarget setter, from the type of the
        /// new target.
        /// </summary>
        public enum State
        {
            //targetされていないのでなにもしない状態
            NotTargeted = 1,
            
            //targetが敵なので表示
            TargetedEnemyUnit,

            //targetが自分なのでアイテムを表示
            TargetedPlayerUnit,
        }

        /// <summary>
        /// Hold threshold compared with the difference of two Utils.GetTimer readings; a press held
        /// longer becomes a long tap instead of a click.
        /// </summary>
        const int LONGTAP_INTERVAL = 400;

        /// <summary>
        /// 攻撃対象を変更時のデリゲート
        /// </summary>
        public event Action<BattleUnitBase> OnClickBattleUnit;

        /// <summary>
        /// 長押しの時のイベント
        /// </summary>
        public event Action<BattleUnitBase> OnLongTapBattleUnit;

        /// <summary>
        /// Starts at 0, which matches no named State, until currentTarget is first assigned.
        /// </summary>
        private State _state;


        BattleUnitManager _battleUnitManager;

        BattleUnitBase _currentTarget;

        public Vector3 currentTargetPosition;

        int startTime;
        bool pressed = false;

        /// <summary>
        /// While true, mouse input and raycasts are ignored.
        /// </summary>
        bool suspend;

        /// <summary>
        /// Removes every subscriber at once, not just one.
        /// </summary>
        public void ClearOnClickBattleUnit()
        {
            OnClickBattleUnit = null;
        }

        public void ClearOnLongTapBattleUnit()
        {
            OnLongTapBattleUnit = null;
        }

        void Awake()
        {
            // GetBattleUnit and the automatic targeting read units through this manager, so it
            // must sit on the same GameObject.
            _battleUnitManager = GetComponent<BattleUnitManager>();
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // Input is handled before the dead-enemy check, so a dead enemy picked by a click is
            // replaced in the same frame.
            UpdateMouseEvent();

            UpdateTarget();
        }

        void UpdateMouseEvent()
        {
            if (suspend)
            {
                return;
            }

            // A press records its start time, and the timer is checked again every frame while the
            // button stays held.
            if (Input.GetMouseButtonDown(0))
            {
                startTime = Utils.GetTimer();
                pressed = true;
            }

            if (pressed)
            {
                var intervalTime = Utils.GetTimer() - startTime;
                // Clearing pressed once the long tap fires stops the later release from also
                // counting as a click, so one press gives one event.
                if (intervalTime > LONGTAP_INTERVAL)
                {
                    OnLongTap();
                    pressed = false;
                    startTime = 0;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (pressed)
                {
                    OnClick();
                }
                pressed = false;
                startTime = 0;
            }
        }

        /// <summary>
        /// 他要因でTargetManagerを止める。
        /// </summary>
        public void Suspend()
        {
            // Clearing pressed drops any press in progress, so a release after Resume does not
            // fire a click.
            pressed = false;
            suspend = true;
        }

        /// <summary>
        /// Suspendで止めたMouse入力を復帰させる。
        /// </summary>
        public void Resume()
        {
            suspend = false;
        }

        //クリック時の処理
        void OnClick()
        {
            Raycast((battleUnit) =>{
                SetTargetToggle(battleUnit);
            });
        }

        void OnLongTap()
        {
            Raycast((battleUnit) =>{
                LongTap(battleUnit);
            });
        }

        /// <summary>
        /// 長押し時のリクエストを処理する
        /// </summary>
        void LongTap(BattleUnitBase battleUnit)
        {
            // 長押しを外部に通達する
            if (OnLongTapBattleUnit != null)
            {
                OnLongTapBattleUnit(battleUnit);
            }
        }

        void SetTargetToggle(BattleUnitBase battleUnit)
        {
            // Clicking the current target again clears it without raising OnClickBattleUnit; any
            // other unit becomes the target and raises it.
            if (currentTarget == battleUnit)
            {
                currentTarget = null;
            }
            else
            {
                SetTarget(battleUnit);
            }
        }

        //新たにターゲットを設定する
        public void SetTarget(BattleUnitBase battleUnit)
        {
            // battleUnit must be non-null, because its unit data is read for this log before the
            // target is set.
            Debug.logger.LogWarning("Warning", "TargetManager.SetTarget" + battleUnit.unitVOBase.name);
            // This assignment clears all targeted flags and marks the new target before listeners
            // are told.
            currentTarget = battleUnit;
            if (OnClickBattleUnit != null)
            {
                OnClickBattleUnit(battleUnit);
            }
        }

        public void SetTarget(BattleTargetLow a_targetLow)
        {
            // A null unit ends the call silently and leaves the current target as it was.
            var battleUnit = GetBattleUnit(a_targetLow);
            if (battleUnit == null)
            {
                // フィールドデバフなどは対象が存在しないためnullで良い
                return;
            }
            SetTarget(battleUnit);
        }

        BattleUnitBase GetBattleUnit(BattleTargetLow targetLow)
        {
            // Any missing link in the target data gives null rather than an exception.
            if (targetLow == null)
            {
                return null;
            }
            if (targetLow.unitVOBase == null)
            {
                return null;
            }
            if (targetLow.activeAbilityVO == null)
            {
                return null;
            }

            // The ability kind decides the side: ally-targeting abilities look up a player unit,
            // others an enemy unit, both by the unit's battle_index.
            if (targetLow.activeAbilityVO.IsAllyTargetKind())
            {
                // プレイヤーユニットのターゲット
                var playerUnit = _battleUnitManager.GetUnitPlayer(targetLow.unitVOBase.battle_index);
                return playerUnit;
            }
            else
            {
                // エネミーユニットのターゲット

                var enemyUnit = _battleUnitManager.GetUnitEnemy(targetLow.unitVOBase.battle_index);

                return enemyUnit;
            }
        }


        /// <summary>
        /// すべてのターゲットマークを削除
        /// </summary>
        private void SetAllOfTargetMark(Boolean a_targeted)
        {
            // Clears or sets the flag on every ally in every battle party and on every enemy.
            SetTargetMarkOfAllAlly(a_targeted);
            SetTargetMarkOfAllEnemy(a_targeted);
        }

        /// <summary>
        /// PartyVOのターゲットマーク
        /// </summary>
        public void SetTargetMarkOfAllAlly(Boolean a_targeted)
        {
            foreach (BattlePartyVO partyVO in App.core.currentBattleVO.battle_partyVOs)
            {
                foreach (var unitVO in partyVO.unitVOs)
                {
                    unitVO.targeted = a_targeted;
                }
            }
        }

        public void SetTargetMarkOfMyParty(Boolean a_targeted)
        {
            // Touches only the party that BattlePartyVO.FindMyParty returns.
            var myPartyVO = BattlePartyVO.FindMyParty();
            foreach (var unitVO in myPartyVO.unitVOs)
            {
                unitVO.targeted = a_targeted;
            }
        }

        public void SetTargetMarkOfAllEnemy(Boolean a_targeted)
        {
            foreach (EnemyUnitVO enemyUnitVO in App.core.currentBattleVO.enemy_unitVOs)
            {
                enemyUnitVO.targeted = a_targeted;
            }
        }
        public void SetTargetMarkOfAllyDead(Boolean a_targeted)
        {
            foreach (BattlePartyVO partyVO in App.core.currentBattleVO.battle_partyVOs)
            {
                foreach (var unitVO in partyVO.unitVOs)
                {
                    // Only allies whose alive flag is false are changed.
                    if (unitVO.alive == false)
                    {
                        unitVO.targeted = a_targeted;
                    }
                }
            }
        }

        //プレイヤー操作不能時、敵HPの一番低いものを自動ターゲット
        public BattleUnitBase TargetEnemyUnitAutomatically()
        {
            // With no enemy list, the method returns null and leaves the current target unchanged.
            if (App.core.currentBattleVO.enemy_unitVOs == null )
            {
                return null;
            }

            // Living enemies sorted by battle_real_hp, lowest first, with equal HP keeping list
            // order. Example: enemies at 30, 10 (dead) and 20 give the one at 20. Count and First
            // each run the query again.
            var list = from vo
                       in App.core.currentBattleVO.enemy_unitVOs
                       where vo.alive
                       orderby vo.battle_real_hp ascending
                       select vo;
            if (list.Count() == 0)
            {
                // 全滅
                currentTarget = null;
                return null;
            }

            var hpLowestEnemyUnitVO = list.First();

            // The chosen data is matched to its EnemyBattleUnit under the enemy root by
            // battle_index, and SetTarget raises OnClickBattleUnit.
            var enemie_units_gameObject = _battleUnitManager.enemyUnitsGO;
            var enemyUnits = new List<EnemyBattleUnit>(enemie_units_gameObject.GetComponentsInChildren<EnemyBattleUnit>());
            SetTarget(enemyUnits.FirstOrDefault(x => x.unitVOBase.battle_index == hpLowestEnemyUnitVO.battle_index));
            return currentTarget;
        }

        //プレイヤー操作不能時、味方HPの一番低いものを自動ターゲット
        public BattleUnitBase TargetPlayerUnitAutomatically()
        {
            if (App.core.currentBattleVO.enemy_unitVOs == null)
            {
                return null;
            }

            // Sorts by missing HP, largest first, so the most damaged ally wins rather than the
            // one with least HP: an ally at 60 of 100 (missing 40) beats one at 30 of 50 (missing
            // 20).
            var list = from vo
                       in App.core.currentBattleVO.p_active_unitVOs
                       where vo.alive
                       orderby vo.max_hp - vo.battle_real_hp descending
                       select vo;

            if (list.Count() == 0)
            {
                // 全滅
                return null;
            }

            var hpLowestPlayerUnitVO = list.First();

            var player_units_gameObject = _battleUnitManager.playerUnitsGO;
            var playerUnits = new List<PlayerBattleUnit>();
            playerUnits.AddRange(player_units_gameObject.GetComponentsInChildren<PlayerBattleUnit>());
            playerUnits.AddRange(player_units_gameObject.GetComponentsInChildren<OwnBattleUnit>());
            // Matched by id among player and own units and assigned directly, so unlike the enemy
            // version no OnClickBattleUnit is raised.
            currentTarget = playerUnits.FirstOrDefault(x => x.unitVOBase.id == hpLowestPlayerUnitVO.id);
            return currentTarget;
        }

        public State state
        {
            get { return _state; }
            private set
            {
                _state = value;
                // Every named State clears all marks, even when the same value is assigned again;
                // only a value outside the enum skips the clearing.
                switch (_state)
                {
                    case State.NotTargeted:
                    case State.TargetedEnemyUnit:
                    case State.TargetedPlayerUnit:
                        //targetを変更する毎に一旦必ず削除、呼び出されたコールバック先でtargetMarkを必要に応じて生成
                        SetAllOfTargetMark(false);
                        break;
                    default:
                        break;
                }
            }
        }

        public BattleUnitBase currentTarget
        {
            get { return _currentTarget; }
            private set 
            {
                // Order matters: the state assignment clears all targeted flags, and only
                // afterwards is the new target's flag set, so swapping the steps would wipe it.
                _currentTarget = value;
                if (_currentTarget == null)
                {
                    state = State.NotTargeted;
                    return;
                }
                // Enemy units are checked before player units, and a unit of neither type throws.
                if (_currentTarget is EnemyBattleUnit)
                {
                    state = State.TargetedEnemyUnit;
                }
                else if (_currentTarget is PlayerBattleUnit)
                {
                    state = State.TargetedPlayerUnit;
                }
                else
                {
                    throw new System.Exception("unknown BattleUnit.");
                }

                // モデルにも反映
                currentTarget.unitVOBase.targeted = true;
            }
        }

        private void UpdateTarget()
        {
            // ターゲット削除の条件
            var enemy = _currentTarget as EnemyBattleUnit;
            // Runs every frame; a targeted enemy whose real_hp reaches 0 or below is swapped for
            // the weakest living enemy, or cleared if none remain.
            if (enemy != null &&
                enemy.enemyUnitVO.real_hp <= 0)
            {
                TargetEnemyUnitAutomatically();
            }
        }

        /// <summary>
        /// マウス当たり判定
        /// </summary>
        void Raycast(Action<BattleUnitBase> hitAction)
        {
            if (suspend)
            {
                return;
            }

            // Ray from the main camera through the cursor, limited to 100 units; only the first
            // collider hit counts.
            Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            bool isHit = Physics.Raycast(mouseRay, out hit, 100);

            if (!isHit)
            {
                return;
            }

            var go = hit.transform.gameObject;

            // Component lookups are tried in the order enemy, player, own, and the first match is
            // passed to hitAction; only the hit object itself is checked, not its parents.
            BattleUnitBase unit = go.GetComponent<EnemyBattleUnit>();
            unit = unit ?? go.GetComponent<PlayerBattleUnit>();
            unit = unit ?? go.GetComponent<OwnBattleUnit>();

            if (unit != null)
            {
                hitAction(unit);
            }
            else
            {
                Utils.LogWarning("no hit:" + go.name);
                return;
            }
        }
    }
}
