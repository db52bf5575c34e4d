using System;
using System.Collections.Generic;
using LitJson;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// The enemy catalog: the list (areas and entries) and the reward of one entry, whose souls go to
	/// the inventory (re-read before the callback).
	/// </summary>
	public class EnemyCatalogProxy : ProxyBase
	{
		public void Load(Action<List<AreaVO>, List<EnemyCatalogVO>> callback)
		{
			Request("enemy_catalog/list", null, body =>
			{
				callback(JsonHelper.ToList<AreaVO>(body, "areaVOs"), JsonHelper.ToList<EnemyCatalogVO>(body, "enemyCatalogVOs"));
			});
		}

		public void GainReward(EnemyCatalogVO enemyCatalogVO, Action<EnemyCatalogVO> callback)
		{
			Request("enemy_catalog/gain_reward", Args("catalog_id", enemyCatalogVO.id), body =>
			{
				JsonHelper.Merge(enemyCatalogVO, JsonHelper.Get(body, "enemyCatalogVO"));
				ReloadInventory(() => callback(enemyCatalogVO));
			});
		}
	}
}
