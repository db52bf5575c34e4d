using System;
using System.Collections.Generic;
using LitJson;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// The garden: loads the player's garden objects into gardenObjectVOs.
	/// </summary>
	public class HousingProxy : ProxyBase
	{
		/// <summary>
		/// The garden objects of the last load (their screen, ProduceableFacilityMenu, is absent).
		/// </summary>
		public List<GardenObjectVO> gardenObjectVOs = new List<GardenObjectVO>();

		public void LoadGardenObjects(Action callback)
		{
			Request("housing/garden_objects", null, body =>
			{
				gardenObjectVOs = JsonHelper.ToList<GardenObjectVO>(body, "gardenObjectVOs");
				Call(callback);
			});
		}
	}
}
