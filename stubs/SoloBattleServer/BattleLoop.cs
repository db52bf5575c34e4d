// Stand-in for the game's battle server: the plain battle loop that the solo server and the raid channels run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Jalriren.Battle.Solo
{
	/// <summary>One ability a unit can use: its code, MP cost and whether it targets allies (a heal).</summary>
	public class ServerAbility
	{
		public int code;
		public int mp;
		public bool ally;
	}

	/// <summary>A unit as the battle server keeps it.</summary>
	public class BattleServerUnit
	{
		public const int UNIT_TYPE_PLAYER = 1;
		public const int UNIT_TYPE_ENEMY = 2;

		public int id;
		public int unit_type;
		public int battle_index;
		public int party_index;
		public int max_hp;
		public int max_mp;
		public int real_hp;
		public int real_mp;
		public int attack;
		public int defence;
		/// <summary>Milliseconds between two turns, and the milliseconds left to the next one.</summary>
		public int interval = 3000;
		public float until_next_turn;
		public List<ServerAbility> abilities = new List<ServerAbility>();
		/// <summary>The ordered ability code and target battle index (0 = none), cleared when the unit acts.</summary>
		public int order_code;
		public int order_target;

		public bool alive
		{
			get { return real_hp > 0; }
		}
	}

	/// <summary>A player's unit; the exps are the run's gains (ability codes used, damage taken).</summary>
	public class PlayerUnit : BattleServerUnit
	{
		public List<int> OffenseExps = new List<int>();
		public List<int> DefenseExps = new List<int>();
	}

	/// <summary>
	/// The battle loop of the stand-in (plainest rules): each living unit's until_next_turn counts down on the
	/// time given to Tick (scaled time); at 0 the unit acts with its ordered ability when it has the MP for it,
	/// else with its first; damage = attack less the target's defence, at least 1; a heal restores attack HP;
	/// MP is spent when there is enough. A side with no living unit loses; surrender loses. In a tutorial battle
	/// the first player unit acts first, with ability 7001. Messages go out as JSON through send:
	/// sync_all {units}, action {actor, action{code}, targets[unit + effect_info]}, battle_end {result, money,
	/// drop_items}.
	/// Setup JSON: {tutorial, money, drops:[{code,name,description}], units:[{id, unit_type, battle_index,
	/// party_index, max_hp, max_mp, real_hp, real_mp, attack, defence, abilities:[{code, mp, ally}]}]}.
	/// Commands: {cmd:"start"|"sync_all"|"surrender"} and {cmd:"action", actor, code, target}.
	/// </summary>
	public class BattleLoop
	{
		public const int TUTORIAL_ACTION_CODE = 7001;

		public readonly List<PlayerUnit> players = new List<PlayerUnit>();
		public readonly List<BattleServerUnit> enemies = new List<BattleServerUnit>();
		public Action<string> send;
		public bool running;
		public bool finished;
		public int result;

		private bool _tutorial;
		private bool _tutorialActed;
		private int _money;
		private JsonArray _drops = new JsonArray();

		public void Load(string setupJson)
		{
			JsonNode setup = JsonNode.Parse(setupJson);
			players.Clear();
			enemies.Clear();
			running = finished = _tutorialActed = false;
			result = 0;
			_tutorial = Bool(setup["tutorial"]);
			_money = Int(setup["money"]);
			_drops = new JsonArray();
			JsonArray drops = setup["drops"] as JsonArray;
			if (drops != null)
			{
				for (int i = 0; i < drops.Count; i++)
				{
					JsonObject drop = new JsonObject();
					drop["item_index"] = i + 1;
					drop["code"] = Int(drops[i]["code"]);
					drop["name"] = (string)drops[i]["name"] ?? "";
					drop["description"] = (string)drops[i]["description"] ?? "";
					_drops.Add(drop);
				}
			}
			foreach (JsonNode u in (JsonArray)setup["units"])
			{
				BattleServerUnit unit = Int(u["unit_type"]) == BattleServerUnit.UNIT_TYPE_ENEMY ? new BattleServerUnit() : new PlayerUnit();
				unit.id = Int(u["id"]);
				unit.unit_type = Int(u["unit_type"]);
				unit.battle_index = Int(u["battle_index"]);
				unit.party_index = Int(u["party_index"]);
				unit.max_hp = Math.Max(1, Int(u["max_hp"]));
				unit.max_mp = Int(u["max_mp"]);
				unit.real_hp = u["real_hp"] == null ? unit.max_hp : Int(u["real_hp"]);
				unit.real_mp = u["real_mp"] == null ? unit.max_mp : Int(u["real_mp"]);
				unit.attack = Int(u["attack"]);
				unit.defence = Int(u["defence"]);
				JsonArray abilities = u["abilities"] as JsonArray;
				if (abilities != null)
				{
					foreach (JsonNode a in abilities)
					{
						unit.abilities.Add(new ServerAbility { code = Int(a["code"]), mp = Int(a["mp"]), ally = Bool(a["ally"]) });
					}
				}
				if (unit.abilities.Count == 0)
				{
					unit.abilities.Add(new ServerAbility { code = 1 });
				}
				if (unit is PlayerUnit)
				{
					unit.interval = 3000;
					unit.until_next_turn = 1000 + 400 * players.Count;
					players.Add((PlayerUnit)unit);
				}
				else
				{
					unit.interval = 4000;
					unit.until_next_turn = 2000 + 500 * enemies.Count;
					enemies.Add(unit);
				}
			}
			if (_tutorial)
			{
				// The tutorial pauses one second into the battle and waits for the first unit's 7001.
				foreach (BattleServerUnit unit in players.Cast<BattleServerUnit>().Concat(enemies))
				{
					unit.until_next_turn += 2000;
				}
				if (players.Count > 0)
				{
					players[0].until_next_turn = 1500;
				}
			}
		}

		/// <summary>Adds the player units of a setup that the battle doesn't have yet (a raid member joining).</summary>
		public void Join(string setupJson)
		{
			BattleLoop joined = new BattleLoop();
			joined.Load(setupJson);
			players.AddRange(joined.players.Where(p => !players.Any(q => q.battle_index == p.battle_index)));
		}

		public void Command(string json)
		{
			JsonNode cmd = JsonNode.Parse(json);
			switch ((string)cmd["cmd"])
			{
				case "start":
					if (!finished)
					{
						running = true;
					}
					break;
				case "sync_all":
					SendSyncAll();
					break;
				case "action":
					BattleServerUnit actor = Find(Int(cmd["actor"]));
					if (actor != null && actor.alive)
					{
						actor.order_code = Int(cmd["code"]);
						actor.order_target = Int(cmd["target"]);
					}
					break;
				case "surrender":
					End(2);
					break;
			}
		}

		/// <summary>Resumes the same battle after the player's units were healed (continue).</summary>
		public void Restart()
		{
			finished = false;
			result = 0;
			running = true;
			SendSyncAll();
		}

		public void Tick(float deltaSeconds)
		{
			if (!running || finished || deltaSeconds <= 0)
			{
				return;
			}
			List<BattleServerUnit> all = players.Cast<BattleServerUnit>().Concat(enemies).ToList();
			foreach (BattleServerUnit unit in all)
			{
				if (finished || !unit.alive)
				{
					continue;
				}
				unit.until_next_turn -= deltaSeconds * 1000f;
				if (unit.until_next_turn <= 0)
				{
					unit.until_next_turn += unit.interval;
					Act(unit);
					CheckEnd();
				}
			}
		}

		public BattleServerUnit Find(int battleIndex)
		{
			BattleServerUnit unit = players.FirstOrDefault(u => u.battle_index == battleIndex);
			return unit ?? enemies.FirstOrDefault(u => u.battle_index == battleIndex);
		}

		private void Act(BattleServerUnit actor)
		{
			ServerAbility ability = actor.abilities.FirstOrDefault(a => a.code == actor.order_code && a.mp <= actor.real_mp);
			ability = ability ?? actor.abilities[0];
			int code = ability.code;
			if (_tutorial && !_tutorialActed && players.Count > 0 && actor == players[0])
			{
				_tutorialActed = true;
				code = TUTORIAL_ACTION_CODE;
			}
			if (ability.mp <= actor.real_mp)
			{
				actor.real_mp -= ability.mp;
			}
			bool isPlayer = actor is PlayerUnit;
			IEnumerable<BattleServerUnit> side = ability.ally == isPlayer ? players.Cast<BattleServerUnit>() : enemies;
			List<BattleServerUnit> candidates = side.Where(u => u.alive).ToList();
			if (candidates.Count == 0)
			{
				return;
			}
			BattleServerUnit target = candidates.FirstOrDefault(u => u.battle_index == actor.order_target);
			target = target ?? (ability.ally ? candidates.OrderBy(u => u.real_hp - u.max_hp).First() : candidates.OrderBy(u => u.real_hp).First());
			actor.order_code = 0;
			actor.order_target = 0;

			JsonObject effect = new JsonObject();
			int value;
			if (ability.ally)
			{
				value = Math.Min(Math.Max(1, actor.attack), target.max_hp - target.real_hp);
				target.real_hp += value;
				effect["hp_type"] = 2;
			}
			else
			{
				value = Math.Max(1, actor.attack - target.defence);
				target.real_hp = Math.Max(0, target.real_hp - value);
				effect["hp_type"] = 1;
				if (target is PlayerUnit)
				{
					((PlayerUnit)target).DefenseExps.Add(value);
				}
			}
			if (actor is PlayerUnit)
			{
				((PlayerUnit)actor).OffenseExps.Add(code);
			}
			effect["hp_value"] = new JsonArray(value);
			effect["mp_value"] = new JsonArray();
			effect["mp_type"] = 0;
			effect["ability_kind"] = ability.ally ? 2 : 1;
			effect["critical"] = false;
			effect["miss"] = false;
			effect["effect_name"] = "";
			JsonObject targetJson = UnitJson(target);
			targetJson["effect_info"] = effect;

			JsonObject message = new JsonObject();
			message["type"] = "action";
			message["after_battle_recover"] = false;
			message["actor"] = UnitJson(actor);
			JsonObject action = new JsonObject();
			action["code"] = code;
			message["action"] = action;
			message["targets"] = new JsonArray(targetJson);
			Send(message);
		}

		private void CheckEnd()
		{
			if (finished)
			{
				return;
			}
			if (enemies.All(u => !u.alive))
			{
				End(1);
			}
			else if (players.All(u => !u.alive))
			{
				End(2);
			}
		}

		private void End(int battleResult)
		{
			if (finished)
			{
				return;
			}
			finished = true;
			running = false;
			result = battleResult;
			JsonObject message = new JsonObject();
			message["type"] = "battle_end";
			message["result"] = battleResult;
			message["money"] = battleResult == 1 ? _money : 0;
			message["drop_items"] = battleResult == 1 ? JsonNode.Parse(_drops.ToJsonString()) : new JsonArray();
			JsonArray units = new JsonArray();
			foreach (BattleServerUnit u in players)
			{
				units.Add(UnitJson(u));
			}
			message["units"] = units;
			Send(message);
		}

		private void SendSyncAll()
		{
			JsonArray units = new JsonArray();
			foreach (BattleServerUnit u in players.Cast<BattleServerUnit>().Concat(enemies))
			{
				units.Add(UnitJson(u));
			}
			JsonObject message = new JsonObject();
			message["type"] = "sync_all";
			message["units"] = units;
			Send(message);
		}

		private static JsonObject UnitJson(BattleServerUnit u)
		{
			JsonObject json = new JsonObject();
			json["unit_type"] = u.unit_type;
			json["battle_index"] = u.battle_index;
			json["party_index"] = u.party_index;
			json["real_hp"] = u.real_hp;
			json["real_mp"] = u.real_mp;
			json["sp"] = 0;
			json["until_next_turn"] = (int)Math.Max(0, u.until_next_turn);
			JsonObject effect = new JsonObject();
			effect["hp_value"] = new JsonArray();
			effect["mp_value"] = new JsonArray();
			effect["hp_type"] = 0;
			effect["mp_type"] = 0;
			effect["ability_kind"] = 0;
			effect["critical"] = false;
			effect["miss"] = false;
			effect["effect_name"] = "";
			json["effect_info"] = effect;
			return json;
		}

		private void Send(JsonObject message)
		{
			if (send != null)
			{
				send(message.ToJsonString());
			}
		}

		private static int Int(JsonNode node)
		{
			return node == null ? 0 : (int)node;
		}

		private static bool Bool(JsonNode node)
		{
			return node != null && (bool)node;
		}
	}
}
