// Stand-in for the game's raid battle server: serves /battle/{id}/command with the same battle loop, answering on /battle/{id}/info.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Faye;
using UnityEngine;

namespace Jalriren.Battle.Solo
{
	/// <summary>
	/// Listens on every battle command channel. The first {cmd:"setup", setup:{...}} of a battle id creates
	/// its loop (later setups of other members are ignored); the other commands go to that loop. Loops tick on
	/// the frame loop's scaled time. The web API stand-in opens each raid battle (Serve, from any thread) and reads its
	/// result (Result, Finish); a battle loop is used under the lock on the battle table.
	/// </summary>
	public class RaidBattleHost : MonoBehaviour
	{
		private static readonly Dictionary<string, BattleLoop> _battles = new Dictionary<string, BattleLoop>();
		private static RaidBattleHost _instance;
		private static bool _attached;

		internal static void Attach()
		{
			if (_attached)
			{
				return;
			}
			_attached = true;
			FayeBus.Add("/battle/*/command", OnCommand);
		}

		/// <summary>
		/// Serves a raid battle of the web API: makes its loop from the BattleVO JSON, by the rules of
		/// RealtimeBattleProxy.BuildSetup with the boss's money and drops, or adds the parties that joined since.
		/// </summary>
		public static void Serve(int battleId, JsonNode battleVO, int money, JsonArray drops)
		{
			Attach();
			JsonArray units = new JsonArray();
			foreach (JsonNode party in (JsonArray)battleVO["battle_partyVOs"])
			{
				foreach (JsonNode u in (JsonArray)party["unitVOs"])
				{
					int attack = Math.Max(Int(u["total_strength"]), Int(u["total_intellect"]));
					JsonArray abilities = new JsonArray(((u["active_abilities"] as JsonArray) ?? new JsonArray())
						.Where(a => Int(a["is_set"]) == 1 && Int(a["equip_useable"]) == 1)
						.Select(a => (JsonNode)new JsonObject { ["code"] = Int(a["code"]), ["mp"] = Int(a["mp"]), ["ally"] = new[] { 1, 2, 3, 4, 6 }.Contains(Int(a["target_kind"])) }).ToArray());
					units.Add(Unit(1, u, Int(u["id"]), Int(party["party_index"]), attack > 0 ? attack : Int(u["max_hp"]) / 10 + 5, Int(u["total_mind"]) / 2, abilities));
				}
			}
			foreach (JsonNode e in (JsonArray)battleVO["enemy_unitVOs"])
			{
				units.Add(Unit(2, e, Int(e["code"]), 0, Int(e["max_hp"]) / 8 + 5, 0, new JsonArray()));
			}
			string setup = new JsonObject { ["tutorial"] = false, ["money"] = money, ["drops"] = drops.DeepClone(), ["units"] = units }.ToJsonString();
			lock (_battles)
			{
				BattleLoop loop;
				if (_battles.TryGetValue(battleId.ToString(), out loop))
				{
					loop.Join(setup);
				}
				else
				{
					Open(battleId.ToString(), setup);
				}
			}
		}

		/// <summary>Forgets every battle: a new world's battle ids start again.</summary>
		public static void Clear()
		{
			lock (_battles)
			{
				_battles.Clear();
			}
		}

		/// <summary>The battle's result: 1 won, 2 lost, 0 while it runs or when there is none.</summary>
		public static int Result(int battleId)
		{
			lock (_battles)
			{
				BattleLoop loop;
				return _battles.TryGetValue(battleId.ToString(), out loop) ? loop.result : 0;
			}
		}

		/// <summary>Ends the battle for the result: a battle still running is played out (at most an hour of battle time, then lost).</summary>
		public static int Finish(int battleId)
		{
			lock (_battles)
			{
				BattleLoop loop;
				if (!_battles.TryGetValue(battleId.ToString(), out loop))
				{
					return 0;
				}
				loop.Command("{\"cmd\":\"start\"}");
				for (int i = 0; i < 36000 && !loop.finished; i++)
				{
					loop.Tick(0.1f);
				}
				loop.Command("{\"cmd\":\"surrender\"}");
				return loop.result;
			}
		}

		private static void Open(string id, string setup)
		{
			BattleLoop loop = new BattleLoop();
			loop.Load(setup);
			string infoChannel = "/battle/" + id + "/info";
			loop.send = message => FayeBus.Publish(infoChannel, message);
			_battles[id] = loop;
		}

		private static JsonObject Unit(int unitType, JsonNode u, int id, int partyIndex, int attack, int defence, JsonArray abilities)
		{
			return new JsonObject
			{
				["id"] = id, ["unit_type"] = unitType, ["battle_index"] = Int(u["battle_index"]), ["party_index"] = partyIndex,
				["max_hp"] = Int(u["max_hp"]), ["max_mp"] = Int(u["max_mp"]), ["real_hp"] = Int(u["real_hp"]), ["real_mp"] = Int(u["real_mp"]),
				["attack"] = attack, ["defence"] = defence, ["abilities"] = abilities,
			};
		}

		/// <summary>A number or a flag of the BattleVO JSON as an int (true = 1; absent = 0).</summary>
		private static int Int(JsonNode node)
		{
			JsonValue value = node as JsonValue;
			bool flag;
			return value == null ? 0 : value.TryGetValue(out flag) ? (flag ? 1 : 0) : (int)value;
		}

		private static void OnCommand(string json)
		{
			lock (_battles)
			{
				Command(json);
			}
		}

		private static void Command(string json)
		{
			JsonNode command = JsonNode.Parse(json);
			string id = command["battle_id"] == null ? "0" : command["battle_id"].ToString();
			BattleLoop loop;
			if ((string)command["cmd"] == "setup")
			{
				if (!_battles.ContainsKey(id))
				{
					Open(id, command["setup"].ToJsonString());
				}
				if (_instance == null)
				{
					GameObject go = new GameObject("RaidBattleHost");
					UnityEngine.Object.DontDestroyOnLoad(go);
					_instance = go.AddComponent<RaidBattleHost>();
				}
				return;
			}
			if (_battles.TryGetValue(id, out loop))
			{
				loop.Command(json);
			}
		}

		private void Update()
		{
			lock (_battles)
			{
				foreach (BattleLoop loop in _battles.Values)
				{
					loop.Tick(Time.deltaTime);
				}
			}
		}
	}
}
