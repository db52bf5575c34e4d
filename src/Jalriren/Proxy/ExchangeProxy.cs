using System;
using System.Collections.Generic;
using LitJson;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Item exchange at an NPC: the offers with the held counts, and one exchange (the bag is re-read).
	/// </summary>
	public class ExchangeProxy : ProxyBase
	{
		public void Load(int npcCode, Action<List<ExchangeItemVO>> callback)
		{
			Request("exchange/list", Args("npc_code", npcCode), body => callback(JsonHelper.ToList<ExchangeItemVO>(body, "exchangeItemVOs")));
		}

		public void Exchange(int exchangeCode, int count, Action callback)
		{
			Request("exchange/exchange", Args("exchange_code", exchangeCode, "count", count), body => ReloadInventory(callback));
		}
	}
}
