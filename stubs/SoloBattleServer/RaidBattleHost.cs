// Stand-in for the game's raid battle server: serves /battle/{id}/command with the same battle loop, answering on /battle/{id}/info.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Faye;
using UnityEngine;

namespace Jalriren.Battle.Solo
{
	/// <summary>
	/// Listens on every battle command channel. The first {cmd:"setup", setup:{...}} of a battle id creates
	/// its loop (later setups of other members are ignored); the other commands go to that loop. Loops tick on
	/// the frame loop's scaled time.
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

		private static void OnCommand(string json)
		{
			JsonNode command = JsonNode.Parse(json);
			string id = command["battle_id"] == null ? "0" : command["battle_id"].ToString();
			BattleLoop loop;
			if ((string)command["cmd"] == "setup")
			{
				if (!_battles.ContainsKey(id))
				{
					loop = new BattleLoop();
					loop.Load(command["setup"].ToJsonString());
					string infoChannel = "/battle/" + id + "/info";
					loop.send = message => FayeBus.Publish(infoChannel, message);
					_battles[id] = loop;
				}
				if (_instance == null)
				{
					GameObject go = new GameObject("RaidBattleHost");
					Object.DontDestroyOnLoad(go);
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
			foreach (BattleLoop loop in new List<BattleLoop>(_battles.Values))
			{
				loop.Tick(Time.deltaTime);
			}
		}
	}
}
