using System;
using LitJson;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Item use on the player (its effect, e.g. AP, lands in App.core.playerVO) or on a unit (the
	/// passed UnitVO is patched in place); the bag is re-read before the callback.
	/// </summary>
	public class ItemProxy : ProxyBase
	{
		public void UseToPlayer(ItemVO itemVO, Action callback)
		{
			Request("item/use_to_player", Args("item_code", itemVO.code, "num", 1), body =>
			{
				MergePlayer(JsonHelper.Get(body, "playerVO"));
				ReloadInventory(callback);
			});
		}

		/// <summary>
		/// The callback gets the gained exp and the level-up result (null without a level-up).
		/// </summary>
		public void UseToUnit(ItemVO itemVO, UnitVO unitVO, Action<int, LevelUpResultUnitVO> callback, int num)
		{
			Request("item/use_to_unit", Args("item_code", itemVO.code, "unit_id", unitVO.id, "num", num), body =>
			{
				PatchUnit(unitVO, JsonHelper.Get(body, "unitVO"));
				int exp = JsonHelper.Int(body, "exp");
				LevelUpResultUnitVO levelUp = JsonHelper.Read<LevelUpResultUnitVO>(body, "levelUpResultUnitVO");
				ReloadInventory(() => callback(exp, levelUp));
			});
		}
	}
}
