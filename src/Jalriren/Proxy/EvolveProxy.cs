using System;
using LitJson;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Unit evolution: the outcome preview (with the bag) and the evolution itself, which consumes souls and items
	/// (the bag is re-read) and changes the unit (merged into the own unit).
	/// </summary>
	public class EvolveProxy : ProxyBase
	{
		public void Show(UnitVO unitVO, Action<EvolveVO> callback)
		{
			// The bag is read too: the preview compares the held souls and items with the requirements.
			Request("evolve/show", Args("unit_id", unitVO.id), body =>
			{
				EvolveVO evolveVO = JsonHelper.Read<EvolveVO>(body, "evolveVO");
				ReloadInventory(() => callback(evolveVO));
			});
		}

		/// <summary>
		/// The callback gets the evolved unit, its story (null when none) and the party alert flag.
		/// </summary>
		public void Evolve(UnitVO unitVO, bool dontAccident, int useSoulCode, Action<UnitVO, StoryVO, bool> callback)
		{
			Request("evolve/evolve", Args("unit_id", unitVO.id, "dont_accident", dontAccident, "use_soul_code", useSoulCode), body =>
			{
				PatchUnit(unitVO, JsonHelper.Get(body, "unitVO"));
				StoryVO storyVO = JsonHelper.Read<StoryVO>(body, "storyVO");
				bool partyAlert = JsonHelper.Bool(body, "party_alert");
				ReloadInventory(() => callback(unitVO, storyVO, partyAlert));
			});
		}
	}
}
