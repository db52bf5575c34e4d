using System;
using System.Collections.Generic;
using LitJson;
using Jalriren.Core;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// The garden: loads the player's garden objects into App.core.gardenObjectVOs (read by the
	/// facility screens).
	/// </summary>
	public class HousingProxy : ProxyBase
	{
		public void LoadGardenObjects(Action callback)
		{
			Request("housing/garden_objects", null, body =>
			{
				App.core.gardenObjectVOs = JsonHelper.ToList<GardenObjectVO>(body, "gardenObjectVOs");
				Call(callback);
			});
		}
	}
}
