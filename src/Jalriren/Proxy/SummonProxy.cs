using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Summons (kinds GachaVO.GACHA_KIND_*: 2 gold, 101 friend): the introduction, the daily free
	/// check, a lot draw and a select summon. A draw adds its units to App.core.unitVOs (the result
	/// lists those same objects) and re-reads the player and the bag before the callback.
	/// </summary>
	public class SummonProxy : ProxyBase
	{
		public void IntroductionInfo(Action<SummonIntroductionVO> callback)
		{
			Request("summon/introduction", null, body =>
			{
				if (JsonHelper.Has(body, "gachaVOs"))
				{
					App.core.gachaVOs = JsonHelper.ToList<GachaVO>(body, "gachaVOs");
				}
				callback(JsonHelper.Read<SummonIntroductionVO>(body, "summonIntroductionVO") ?? new SummonIntroductionVO());
			});
		}

		public void IsDailyGacha(int kind, Action<bool> callback)
		{
			Request("summon/is_daily_free", Args("kind", kind), body => callback(JsonHelper.Bool(body, "is_daily_free")));
		}

		public void Lot(int kind, int count, Action<GachaResultVO> callback, Action<WWW> onError)
		{
			Request("summon/lot", Args("kind", kind, "count", count), body => OnResult(body, callback), onError);
		}

		public void Summon(int summonCode, int useSoulCode, Action<GachaResultVO> callback, Action<WWW> onError)
		{
			Request("summon/select", Args("summon_code", summonCode, "use_soul_code", useSoulCode), body => OnResult(body, callback), onError);
		}

		public void SummonList(Action<List<SummonVO>> callback)
		{
			Request("summon/list", null, body => callback(JsonHelper.ToList<SummonVO>(body, "summonVOs")));
		}

		static void OnResult(JsonData body, Action<GachaResultVO> callback)
		{
			JsonData json = JsonHelper.Get(body, "gachaResultVO");
			GachaResultVO resultVO = JsonHelper.ToGachaResultVO(json) ?? new GachaResultVO();
			resultVO.receiveUnitVOList = MergeUnits(JsonHelper.Get(json, "receiveUnitVOList"), false);
			ReloadPlayer(() => ReloadInventory(() => callback(resultVO)));
		}
	}
}
