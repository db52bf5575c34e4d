/*
 * Runs the shared part of a battle as a mode machine. A subclass's LoadScene marks this battle as
 * current and LOADING. When the scene is ready, OnLoadScene finds the unit and UI managers, and
 * CreateUnits sets UNITS_READY. The next OnEnterFrame starts the full sync and then, every frame,
 * drains the proxy's JSON messages: sync_all moves to BATTLE_LOOP, action updates unit values and
 * shows effects, and battle_end sets RESULT and stores a BattleResultVO. Once
 * App.core.currentBattleVO holds a result, OnEnterFrame returns HOME or FIELD, and OrderAction
 * sends commands only while in BATTLE_LOOP.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Battle.BattleInfo;
using Jalriren.Battle.UI;
using Jalriren.Battle.Unit;
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.SceneController;
using Jalriren.VO;
using LitJson;
using Scenes.ExpeditionMenu.Battle;
using UnityEngine;

namespace Jalriren.Battle
{
    /// <summary>
    /// 戦闘の進行状態。
    /// </summary>
    public enum BattleMode
    {
        NONE,
        LOADING,
        UNITS_READY,
        SYNC_ALL,
        BATTLE_LOOP,
        RESULT,
        SOLO_CONTINUE_YES,
        SOLO_CONTINUE_NO,
    }

    /// <summary>
    /// 戦闘の共通部分: シーン読み込み、ユニットと UI の生成、サーバーとの同期、行動の反映、結果の受け取り。
    /// シーンは毎フレーム OnEnterFrame を呼び、FIELD (結果あり) か HOME が返るまで続ける。
    /// </summary>
    public abstract class BaseBattle
    {
        public enum ReturnStatus
        {
            STAY,
            FIELD,
            HOME,
        }

        /// <summary>いま進行中の戦闘 (行動指示の送り先)。</summary>
        public static BaseBattle current { get; private set; }

        /// <summary>
        /// Set by the subclass. While it is null, OnEnterFrame handles no messages and stays at
        /// STAY.
        /// </summary>
        protected RealtimeBattleProxy _realtimeBattleProxy;
        protected BattleMode _mode = BattleMode.NONE;
        protected List<BattleEffectVO> effects;
        protected BuffIconAsset _buffIconAsset;
        protected BattleUnitManager _unitManager;
        protected BattleUIManager _uiManager;

        public BaseBattle()
        {
            var gameInfoVO = App.core.gameInfoVO;
            // An empty list when the game info or its effect table is missing, so later loops need
            // no null checks.
            effects = gameInfoVO != null && gameInfoVO.battle_effect_vos != null
                ? gameInfoVO.battle_effect_vos.Values.ToList()
                : new List<BattleEffectVO>();
        }

        public BattleMode mode
        {
            get { return _mode; }
        }

        public virtual void LoadScene()
        {
            // Subclasses start their scene load and then call this, so current is set before the
            // load callback runs.
            current = this;
            _mode = BattleMode.LOADING;
        }

        /// <summary>シーンのユニット管理と UI 管理を探す。</summary>
        protected virtual void OnLoadScene(SceneControllerBase battleScene)
        {
            // Inactive objects are searched too. Either manager may be null, and later code checks
            // each before use.
            _unitManager = battleScene.GetComponentsInChildren<BattleUnitManager>(true).FirstOrDefault();
            _uiManager = battleScene.GetComponentsInChildren<BattleUIManager>(true).FirstOrDefault();
            if (_uiManager != null && _unitManager != null)
            {
                _uiManager.targetManager = _unitManager.GetComponent<TargetManager>();
            }
        }

        protected void StartToPlayBGM()
        {
            SoundManager.Instance.PlayBGM(App.core.currentBattleVO.bgm_path);
        }

        /// <summary>ユニットと行動パネルを作る。次の OnEnterFrame で全同期を始める。</summary>
        protected void CreateUnits()
        {
            var battleVO = App.core.currentBattleVO;
            if (_unitManager != null)
            {
                _unitManager.CreateUnits(battleVO);
            }
            var myParty = BattlePartyVO.FindMyParty();
            if (_uiManager != null && myParty != null)
            {
                _uiManager.CreateActionPanels(myParty.unitVOs);
            }
            _mode = BattleMode.UNITS_READY;
        }

        protected virtual void StartSyncAll()
        {
            _mode = BattleMode.SYNC_ALL;
        }

        /// <summary>
        /// 毎フレーム: サーバーを進め、届いたメッセージを反映し、状態を進める。
        /// </summary>
        public ReturnStatus OnEnterFrame()
        {
            var battleVO = App.core.currentBattleVO;
            // In this mode the previous result is cleared on every frame, so the check below
            // cannot end the battle. The mode changes only when a sync_all message arrives.
            if (_mode == BattleMode.SOLO_CONTINUE_YES && battleVO != null)
            {
                // 続行: 同じ戦闘を回復後に再開するので、前の結果は捨てる
                battleVO.battleResultVO = null;
            }
            if (battleVO != null && battleVO.battleResultVO != null)
            {
                // Checked before the proxy update, so once a result exists no more messages are
                // read.
                return battleVO.battleResultVO.goto_home ? ReturnStatus.HOME : ReturnStatus.FIELD;
            }
            if (_mode == BattleMode.UNITS_READY)
            {
                // Runs once, because StartSyncAll moves the mode out of UNITS_READY.
                StartSyncAll();
            }
            if (_realtimeBattleProxy == null)
            {
                return ReturnStatus.STAY;
            }
            // Every queued message is handled in this frame, in arrival order.
            _realtimeBattleProxy.Update(Time.deltaTime);
            string message;
            while ((message = _realtimeBattleProxy.NextMessage()) != null)
            {
                HandleMessage(message);
            }
            return ReturnStatus.STAY;
        }

        private void HandleMessage(string json)
        {
            var data = JsonMapper.ToObject(json);
            switch ((string)data["type"])
            {
                case "sync_all":
                    SyncAll(JsonMapper.ToObject<SyncAllInfo>(json));
                    break;
                case "action":
                    var info = JsonMapper.ToObject<ActionInfo>(json);
                    Action(info, info.after_battle_recover);
                    break;
                case "battle_end":
                    // The mode is set before OnBattleEnd so that overrides already see RESULT.
                    // Message types other than the three listed are ignored.
                    _mode = BattleMode.RESULT;
                    OnBattleEnd(data);
                    break;
            }
        }

        /// <summary>全同期: 味方と敵の HP/MP を揃え、戦闘ループに入る。</summary>
        protected virtual void SyncAll(SyncAllInfo info)
        {
            var battleVO = App.core.currentBattleVO;
            foreach (var party in battleVO.battle_partyVOs)
            {
                // Each party receives only the units whose battle_index it already holds.
                party.FromBattleServerJoin(info.units.Where(u => party.SearchUnitFromBattleIndex(u.battle_index) != null).ToList());
                foreach (var unitVO in party.unitVOs)
                {
                    unitVO.alive = unitVO.real_hp > 0;
                }
            }
            foreach (var unit in info.units)
            {
                var enemy = FindEnemy(unit.battle_index);
                if (enemy != null)
                {
                    enemy.real_hp = unit.real_hp;
                    enemy.battle_real_hp = unit.real_hp;
                    enemy.real_mp = unit.real_mp;
                    enemy.alive = unit.real_hp > 0;
                }
            }
            // Any other mode, such as RESULT, stays as it is when a sync_all arrives.
            if (_mode == BattleMode.SYNC_ALL || _mode == BattleMode.SOLO_CONTINUE_YES || _mode == BattleMode.UNITS_READY)
            {
                _mode = BattleMode.BATTLE_LOOP;
            }
        }

        /// <summary>戦闘終了 (JSON: result, money, drop_items)。結果を BattleVO に置く。</summary>
        protected virtual void OnBattleEnd(JsonData data)
        {
            var resultVO = new BattleResultVO(data);
            App.core.currentBattleVO.battleResultVO = resultVO;
            var solo = _realtimeBattleProxy as SoloRealtimeBattleProxy;
            if (solo != null && solo.battleClient != null)
            {
                // ソロ: 遠征の途中経過 (HP/MP、経験、報酬) を保存する。経験は敵の最大HP/5 の合計。
                var exp = resultVO.battle_result == BattleResultVO.RESULT_PLAYER_WON
                    ? App.core.currentBattleVO.enemy_unitVOs.Sum(e => e.max_hp / 5)
                    : 0;
                Solo.SaveData.Instance.StoreBattleResult(resultVO, solo.battleClient.soloBattleServer.player_units, exp);
            }
        }

        /// <summary>
        /// サーバーの行動1件を反映する: ポップアップ、揺れ、HP/MP、行動者の再使用時間と行動指示。
        /// </summary>
        public virtual void Action(ActionInfo a_info, bool a_after_battle_recover)
        {
            // Party units are searched first, and enemies only when no party unit matches. If
            // neither is found, the actor names stay empty.
            var actorVO = FindUnitVO(a_info.actor.battle_index);
            var actorParty = BattlePartyVO.FindByBattleIndex(a_info.actor.battle_index);
            var actorEnemy = actorVO == null ? FindEnemy(a_info.actor.battle_index) : null;
            string actorName = actorVO != null ? actorVO.name : (actorEnemy != null ? actorEnemy.name : string.Empty);
            string actorPlayerName = actorParty != null ? actorParty.player_name : string.Empty;

            if (actorVO != null)
            {
                actorVO.real_mp = a_info.actor.real_mp;
                // Clears the selected state that OrderAction set when the order was sent.
                actorVO.action_inquiry = false;
                if (actorVO.active_abilities != null)
                {
                    foreach (var ability in actorVO.active_abilities.Where(a => a.code == a_info.action.code))
                    {
                        // Every ability with the used code gets a full recast in milliseconds; for
                        // example, recast_sec 3 gives 3000.
                        ability.left_msec = ability.recast_sec * 1000;
                    }
                }
            }
            else if (actorEnemy != null)
            {
                actorEnemy.real_mp = a_info.actor.real_mp;
            }

            foreach (var target in a_info.targets)
            {
                // Each target gets its own BattleTargetVO, carrying the actor's name and player
                // name for display.
                var targetVO = new BattleTargetVO(target, actorName, actorPlayerName, a_after_battle_recover);
                ApplyTarget(target, targetVO);
            }
        }

        private void ApplyTarget(BattleInfo.Unit target, BattleTargetVO targetVO)
        {
            BattleUnitBase battleUnit = null;
            bool isPlayerSide = false;
            bool isOwn = false;
            var unitVO = FindUnitVO(target.battle_index);
            if (unitVO != null)
            {
                unitVO.real_hp = target.real_hp;
                unitVO.battle_real_hp = target.real_hp;
                unitVO.real_mp = target.real_mp;
                unitVO.alive = target.real_hp > 0;
                isPlayerSide = true;
                var party = BattlePartyVO.FindByBattleIndex(target.battle_index);
                // isOwn is true only when the unit's party belongs to the current player.
                isOwn = party != null && party.player_id == App.core.playerVO.id;
                battleUnit = _unitManager != null ? _unitManager.GetUnitPlayer(target.battle_index) : null;
            }
            else
            {
                var enemy = FindEnemy(target.battle_index);
                if (enemy != null)
                {
                    enemy.real_hp = target.real_hp;
                    enemy.battle_real_hp = target.real_hp;
                    enemy.real_mp = target.real_mp;
                    enemy.alive = target.real_hp > 0;
                }
                // The enemy's view is looked up even when no enemy VO matched, so effects can
                // still show.
                battleUnit = _unitManager != null ? _unitManager.GetUnitEnemy(target.battle_index) : null;
            }
            if (battleUnit != null)
            {
                battleUnit.ShowEffect(targetVO, isPlayerSide, isOwn);
            }
        }

        /// <summary>結果を置いて戦闘を終える (降参など)。</summary>
        protected void SetResult(int battleResult)
        {
            // The result has an empty item list. Because the mode becomes RESULT, the next
            // OnEnterFrame ends the battle, going HOME or to the FIELD according to the result's
            // goto_home.
            var resultVO = new BattleResultVO();
            resultVO.battle_result = battleResult;
            resultVO.itemVOs = new List<ItemVO>();
            App.core.currentBattleVO.battleResultVO = resultVO;
            _mode = BattleMode.RESULT;
        }

        /// <summary>行動指示: 次の手番で ability を target に使う。指示中はボタンが選択済みになる。</summary>
        public void OrderAction(UnitVO invoker, ActiveAbilityVO ability, int targetBattleIndex)
        {
            // Orders outside BATTLE_LOOP, or with no proxy, are dropped without any message.
            if (_mode != BattleMode.BATTLE_LOOP || _realtimeBattleProxy == null)
            {
                return;
            }
            // Set before the command is sent. Action clears it when the server reports this unit's
            // action.
            invoker.action_inquiry = true;
            _realtimeBattleProxy.BattleActionCmd(invoker.battle_index, ability.code, targetBattleIndex);
        }

        protected static UnitVO FindUnitVO(int battleIndex)
        {
            var party = BattlePartyVO.FindByBattleIndex(battleIndex);
            return party != null ? party.SearchUnitFromBattleIndex(battleIndex) : null;
        }

        protected static EnemyUnitVO FindEnemy(int battleIndex)
        {
            // Expects App.core.currentBattleVO to be set. A null enemy list gives null.
            var enemies = App.core.currentBattleVO.enemy_unitVOs;
            return enemies == null ? null : enemies.FirstOrDefault(e => e.battle_index == battleIndex);
        }
    }
}
