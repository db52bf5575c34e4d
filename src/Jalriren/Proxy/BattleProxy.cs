using System;
using LitJson;
using UnityEngine;
using Jalriren.Battle;
using Jalriren.Core;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Raid battle calls. Every callback gets the server's mode (0 IN_RUN, 1 IN_JOIN, 2 IN_LOT,
	/// 3 BATTLE_FINISH, 10 NOT_EXIST); when the answer holds a battle, App.core.currentBattleVO and a
	/// new currentRaidBattle are set before the callback.
	/// </summary>
	public class BattleProxy : ProxyBase
	{
		public const int MODE_IN_RUN = 0;
		public const int MODE_IN_JOIN = 1;
		public const int MODE_IN_LOT = 2;
		public const int MODE_BATTLE_FINISH = 3;
		public const int MODE_NOT_EXIST = 10;

		public void BattleMode(Action<int> callback)
		{
			Request("battle/mode", null, body => callback(JsonHelper.Int(body, "mode", MODE_NOT_EXIST)));
		}

		public void EnemyPop(int enemyPopCode, Action<int> callback)
		{
			Request("battle/enemy_pop", Args("enemy_pop_code", enemyPopCode), body => OnBattle(body, callback));
		}

		public void EnemyPop(int enemyPopCode, int playerNum, Action<int> callback, Action<WWW> onError)
		{
			Request("battle/enemy_pop", Args("enemy_pop_code", enemyPopCode, "player_num", playerNum), body => OnBattle(body, callback), onError);
		}

		/// <summary>
		/// A member joins the owner's battle; mode 0 means it is not ready yet (no battle is set).
		/// </summary>
		public void MatchJoin(Action<int> callback)
		{
			Request("battle/match_join", null, body => OnBattle(body, callback));
		}

		/// <summary>
		/// Resumes the player's raid battle: for modes 0 and 1 the battle is set before the callback.
		/// </summary>
		public void Restart(Action<int> callback)
		{
			Request("battle/restart", null, body => OnBattle(body, callback, true));
		}

		/// <summary>
		/// Fetches the end of the current battle into currentBattleVO.battleResultVO and expeditionResultVO;
		/// the credited rewards are read back (player and bag) before the callback.
		/// </summary>
		public void Finish(Action callback)
		{
			Request("battle/finish", null, body =>
			{
				JsonData result = JsonHelper.Get(body, "battle_result");
				if (App.core.currentBattleVO == null && result != null)
				{
					App.core.currentBattleVO = new BattleVO();
				}
				if (App.core.currentBattleVO != null)
				{
					App.core.currentBattleVO.battleResultVO = result == null ? null : new BattleResultVO(result);
					App.core.currentBattleVO.expeditionResultVO = JsonHelper.Read<ExpeditionResultVO>(body, "expeditionResultVO");
				}
				ReloadPlayer(() => ReloadInventory(callback));
			});
		}

		/// <summary>
		/// Sets the battle of the answer (when there is one) before the callback; on a restart the
		/// raid battle object is made only for the modes that re-enter it (0 and 1).
		/// </summary>
		static void OnBattle(JsonData body, Action<int> callback, bool isRestart = false)
		{
			int mode = JsonHelper.Int(body, "mode", MODE_NOT_EXIST);
			BattleVO battleVO = JsonHelper.Read<BattleVO>(body, "battleVO");
			if (battleVO != null)
			{
				App.core.currentBattleVO = battleVO;
				if (!isRestart || mode == MODE_IN_RUN || mode == MODE_IN_JOIN)
				{
					App.core.currentRaidBattle = new RaidBattle();
				}
			}
			if (callback != null)
			{
				callback(mode);
			}
		}
	}
}
