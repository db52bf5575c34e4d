/*
 * Plain data classes that the battle server's JSON messages are mapped into. SyncAllInfo carries
 * every unit. ActionInfo carries the actor, the ability code and the targets, each with its
 * current HP and MP and an EffectInfo describing the hits. The list fields start out empty, so a
 * message without them still gives lists that can be looped over.
 */
using System.Collections.Generic;

namespace Jalriren.Battle.BattleInfo
{
    /// <summary>
    /// 戦闘サーバーから届くユニット情報。sync-all では全ユニット、action では行動者と対象。
    /// </summary>
    public class Unit
    {
        public int unit_type;
        public int battle_index;
        public int party_index;
        public int real_hp;
        public int real_mp;
        public int sp;
        public int until_next_turn;
        public EffectInfo effect_info;
    }

    /// <summary>
    /// 対象ユニットへの効果。hp_value / mp_value はヒットごとに1件。hp_type は 1 ダメージ、2 回復。
    /// </summary>
    public class EffectInfo
    {
        public const int TYPE_DAMAGE = 1;
        public const int TYPE_RECOVERY = 2;

        /// <summary>
        /// One entry per hit; for example, [120, 80] is two hits, read as damage or recovery
        /// according to hp_type.
        /// </summary>
        public List<int> hp_value = new List<int>();
        public List<int> mp_value = new List<int>();
        public int hp_type;
        public int mp_type;
        public int ability_kind;
        public bool critical;
        public bool miss;
        public string effect_name;
    }

    /// <summary>
    /// 行動の内容 (アビリティコード)。
    /// </summary>
    public class ActionDetail
    {
        public int code;
    }

    /// <summary>
    /// 1回の行動: 行動者、行動内容、対象。
    /// </summary>
    public class ActionInfo
    {
        public Unit actor;
        public ActionDetail action;
        public List<Unit> targets = new List<Unit>();
        public bool after_battle_recover;
    }

    /// <summary>
    /// 全同期: 全ユニットの現在値。
    /// </summary>
    public class SyncAllInfo
    {
        public List<Unit> units = new List<Unit>();
    }
}
