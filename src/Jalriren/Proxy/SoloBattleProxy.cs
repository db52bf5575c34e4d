using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Jalriren.Battle;
using Jalriren.Battle.Solo;
using Jalriren.Core;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Solo expeditions: entering an area (AP is spent: the player is re-read), resuming or dropping
	/// a saved run, leaving (rewards credited: player and bag re-read) or surrendering, and starting
	/// a battle, which sets App.core.currentBattleVO and the battle object before the callback.
	/// </summary>
	public class SoloBattleProxy : ProxyBase
	{
		public void EnterArea(AreaVO areaVO, Action<AreaVO, SoloBattleFieldVO, SoloBattleRewardVO> callback, Action<WWW> onError)
		{
			Request("solo_battle/enter_area", Args("area_code", areaVO.code), body =>
			{
				AreaVO enteredAreaVO = JsonHelper.Read<AreaVO>(body, "areaVO") ?? areaVO;
				SoloBattleFieldVO fieldVO = JsonHelper.Read<SoloBattleFieldVO>(body, "soloBattleFieldVO");
				SoloBattleRewardVO rewardVO = JsonHelper.Read<SoloBattleRewardVO>(body, "soloBattleRewardVO");
				ReloadPlayer(() => callback(enteredAreaVO, fieldVO, rewardVO));
			}, onError);
		}

		/// <summary>
		/// Resumes the saved field run; the callback also gets its party (own units merged).
		/// </summary>
		public void Restart(Action<AreaVO, SoloBattleFieldVO, SoloBattleRewardVO, List<UnitVO>> callback, Action<WWW> onError)
		{
			Request("solo_battle/restart", null, body =>
			{
				callback(JsonHelper.Read<AreaVO>(body, "areaVO"),
					JsonHelper.Read<SoloBattleFieldVO>(body, "soloBattleFieldVO"),
					JsonHelper.Read<SoloBattleRewardVO>(body, "soloBattleRewardVO"),
					MergeFieldParty(JsonHelper.Get(body, "unitVOs")));
			}, onError);
		}

		/// <summary>
		/// Drops the saved run; nobody waits for it, and a failure is only logged.
		/// </summary>
		public void AbortRestart()
		{
			Request("solo_battle/abort_restart", null, null, www => Debug.LogWarning("solo_battle/abort_restart failed: " + www.error));
		}

		public void Exit(Action<ExpeditionResultVO> callback)
		{
			Request("solo_battle/exit", null, body =>
			{
				ExpeditionResultVO resultVO = JsonHelper.Read<ExpeditionResultVO>(body, "expeditionResultVO");
				ReloadPlayer(() => ReloadInventory(() => callback(resultVO)));
			});
		}

		public void Surrender(Action callback)
		{
			Request("solo_battle/surrender", null, body => Call(callback));
		}

		public void SoloBattleStart(int pointCode, int enemyGroupCode, Action<SoloBattle> callback)
		{
			Request("solo_battle/start", Args("point_code", pointCode, "enemy_group_code", enemyGroupCode), body =>
			{
				App.core.currentBattleVO = JsonHelper.Read<BattleVO>(body, "battleVO");
				App.core.currentSoloBattle = new SoloBattle();
				callback(App.core.currentSoloBattle);
			});
		}

		public void TutorialSoloBattleStart(int pointCode, int enemyGroupCode, Action<TutorialSoloBattle> callback)
		{
			Request("solo_battle/tutorial_start", Args("point_code", pointCode, "enemy_group_code", enemyGroupCode), body =>
			{
				App.core.currentBattleVO = JsonHelper.Read<BattleVO>(body, "battleVO");
				var battle = new TutorialSoloBattle();
				battle.enemy_group_code = enemyGroupCode;
				App.core.currentTutorialSoloBattle = battle;
				callback(battle);
			});
		}
	}
}
