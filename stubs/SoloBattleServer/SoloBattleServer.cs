// Stand-in for the game's in-process solo battle server: one battle loop, held by App across scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalriren.Battle.Solo
{
	/// <summary>
	/// The solo battle server. App keeps it as a component (AddComponent on the App object); the realtime
	/// client loads it with the battle's setup JSON, sends it commands and ticks it each frame on scaled time
	/// (Time.deltaTime), so a battle paused with Time.timeScale = 0 stands still.
	/// </summary>
	public class SoloBattleServer : MonoBehaviour
	{
		private readonly BattleLoop _loop = new BattleLoop();

		/// <summary>The player's units of the current battle (id, HP/MP, the run's exps).</summary>
		public List<PlayerUnit> player_units
		{
			get { return _loop.players; }
		}

		public bool isFinished
		{
			get { return _loop.finished; }
		}

		/// <summary>Loads a new battle; messages to the client go through send.</summary>
		public void Load(string setupJson, Action<string> send)
		{
			_loop.Load(setupJson);
			_loop.send = send;
		}

		public void Command(string json)
		{
			_loop.Command(json);
		}

		public void Tick(float deltaSeconds)
		{
			_loop.Tick(deltaSeconds);
		}

		public void RestartBattleTickForContinue()
		{
			_loop.Restart();
		}

		/// <summary>Stops the battle without a result (the player gave up continuing).</summary>
		public void Stop()
		{
			_loop.running = false;
			_loop.finished = true;
		}
	}
}
