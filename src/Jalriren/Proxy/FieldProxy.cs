using System;
using System.Collections.Generic;
using LitJson;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// The expedition world: its regions, and the open areas of one region (GetRegions answers areas).
	/// </summary>
	public class FieldProxy : ProxyBase
	{
		public void LoadWorld(bool isEvent, Action<List<RegionVO>> callback)
		{
			Request("field/world", Args("is_event", isEvent), body => callback(JsonHelper.ToList<RegionVO>(body, "regionVOs")));
		}

		public void GetRegions(int regionId, bool isEvent, Action<List<AreaVO>> callback)
		{
			Request("field/areas", Args("region_id", regionId, "is_event", isEvent), body => callback(JsonHelper.ToList<AreaVO>(body, "areaVOs")));
		}
	}
}
