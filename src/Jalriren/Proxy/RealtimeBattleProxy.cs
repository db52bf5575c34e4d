/*
 * Holds the messages coming from a battle server in a queue and builds the JSON strings sent to
 * it. Subclasses implement the four command methods by sending the output of Command or
 * ActionCommand, push each incoming message through Receive, and may override Update. Readers call
 * NextMessage until it returns null. BuildSetup turns a BattleVO into the server's starting state,
 * with UnitSetup filling the fields that own units and enemies share.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;

namespace Jalriren.Proxy
{
    /// <summary>
    /// 戦闘サーバーとの通信路の共通部分 (ソロはローカルサーバー、レイドは Faye)。
    /// コマンドを送り、届いたメッセージ (JSON) を BaseBattle が毎フレーム取り出すまで溜めておく。
    /// メッセージ: sync_all {units}、action {actor, action{code}, targets}、battle_end {result, money, drop_items}。
    /// </summary>
    public abstract class RealtimeBattleProxy
    {
        /// <summary>
        /// Messages keep their arrival order, and NextMessage takes one per call, so a reader
        /// looping until null empties the queue.
        /// </summary>
        private readonly Queue<string> _messages = new Queue<string>();

        public abstract void BattleStartCmd();

        public abstract void BattleSyncAllCmd();

        /// <summary>行動指示: actor のユニットに、次の手番で abilityCode を target に使わせる。</summary>
        public abstract void BattleActionCmd(int actorBattleIndex, int abilityCode, int targetBattleIndex);

        /// <summary>降参 (負けで戦闘終了)。</summary>
        public abstract void BattleSurrenderCmd();

        /// <summary>毎フレーム、スケール時間で呼ばれる (ソロはここでサーバーを進める)。</summary>
        public virtual void Update(float deltaSeconds)
        {
        }

        /// <summary>届いた次のメッセージ。なければ null。</summary>
        public string NextMessage()
        {
            return _messages.Count > 0 ? _messages.Dequeue() : null;
        }

        protected void Receive(string json)
        {
            _messages.Enqueue(json);
        }

        protected void ClearMessages()
        {
            // SoloRealtimeBattleProxy.CreateClient calls this before it sets up a new client, so
            // messages left from a previous battle are not read in the next one.
            _messages.Clear();
        }

        /// <summary>
        /// 現在の BattleVO から戦闘サーバーの初期データ (JSON) を作る。
        /// 攻撃 = 力と知力の大きい方 (0 なら最大HP/10+5)、防御 = 精神/2。敵は攻撃 = 最大HP/8+5、防御 0。
        /// 勝利時のお金は敵1体につき 10 + 最大HP/10。
        /// </summary>
        protected static string BuildSetup(BattleVO battleVO, bool tutorial)
        {
            var units = new JsonData();
            units.SetJsonType(JsonType.Array);
            int money = 0;
            foreach (var party in battleVO.battle_partyVOs)
            {
                foreach (var unitVO in party.unitVOs)
                {
                    // Own units are written with unit_type 1 and their party's index. Enemies are
                    // written with unit_type 2 and party index 0.
                    var unit = UnitSetup(1, unitVO.id, unitVO.battle_index, party.party_index, unitVO.max_hp, unitVO.max_mp, unitVO.real_hp, unitVO.real_mp);
                    // Example: strength 12 and intellect 30 give attack 30. If both are 0 and
                    // max_hp is 120, attack is 120/10+5 = 17 (integer division).
                    int attack = System.Math.Max(unitVO.total_strength, unitVO.total_intellect);
                    unit["attack"] = attack > 0 ? attack : unitVO.max_hp / 10 + 5;
                    // Division truncates, so total_mind 15 gives defence 7.
                    unit["defence"] = unitVO.total_mind / 2;
                    var abilities = new JsonData();
                    abilities.SetJsonType(JsonType.Array);
                    // A unit with no ability list still gets an empty "abilities" array. Only
                    // abilities that are both set and equip_useable are written.
                    if (unitVO.active_abilities != null)
                    {
                        foreach (var ability in unitVO.active_abilities.Where(a => a.is_set && a.equip_useable))
                        {
                            var a = new JsonData();
                            a["code"] = ability.code;
                            a["mp"] = ability.mp;
                            a["ally"] = ability.IsAllyTargetKind();
                            abilities.Add(a);
                        }
                    }
                    unit["abilities"] = abilities;
                    units.Add(unit);
                }
            }
            // Example: an enemy with max_hp 200 gets attack 200/8+5 = 30 and adds 10+200/10 = 30
            // to money. Two such enemies give 60. Enemies get no "abilities" key.
            foreach (var enemy in battleVO.enemy_unitVOs)
            {
                var unit = UnitSetup(2, enemy.code, enemy.battle_index, 0, enemy.max_hp, enemy.max_mp, enemy.real_hp, enemy.real_mp);
                unit["attack"] = enemy.max_hp / 8 + 5;
                unit["defence"] = 0;
                units.Add(unit);
                money += 10 + enemy.max_hp / 10;
            }
            var setup = new JsonData();
            setup["tutorial"] = tutorial;
            setup["money"] = money;
            var drops = new JsonData();
            // "drops" is always written as an empty array, so the key is present even though
            // nothing is put in it here.
            drops.SetJsonType(JsonType.Array);
            setup["drops"] = drops;
            setup["units"] = units;
            return setup.ToJson();
        }

        private static JsonData UnitSetup(int unitType, int id, int battleIndex, int partyIndex, int maxHp, int maxMp, int realHp, int realMp)
        {
            var unit = new JsonData();
            unit["id"] = id;
            unit["unit_type"] = unitType;
            unit["battle_index"] = battleIndex;
            unit["party_index"] = partyIndex;
            unit["max_hp"] = maxHp;
            unit["max_mp"] = maxMp;
            unit["real_hp"] = realHp;
            unit["real_mp"] = realMp;
            return unit;
        }

        /// <summary>
        /// Command("start") produces {"cmd":"start"}. The subclass uses it for start, sync_all and
        /// surrender.
        /// </summary>
        protected static string Command(string cmd)
        {
            var json = new JsonData();
            json["cmd"] = cmd;
            return json.ToJson();
        }

        /// <summary>
        /// The action command puts actor, code and target at the top level, next to "cmd":"action".
        /// </summary>
        protected static string ActionCommand(int actorBattleIndex, int abilityCode, int targetBattleIndex)
        {
            var json = new JsonData();
            json["cmd"] = "action";
            json["actor"] = actorBattleIndex;
            json["code"] = abilityCode;
            json["target"] = targetBattleIndex;
            return json.ToJson();
        }
    }
}
