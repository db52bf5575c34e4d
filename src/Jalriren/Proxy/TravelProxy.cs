using System;
using LitJson;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Unit travel: leaving, cancelling, finishing the wait, collecting the reward and taking the unit
	/// back. Each answer patches the passed UnitVO (traveling, returnable, left_sec) in place; the
	/// reward also re-reads the player and the bag.
	/// </summary>
	public class TravelProxy : ProxyBase
	{
		public void Leave(UnitVO unitVO, Action callback)
		{
			UnitRequest("travel/leave", unitVO, callback);
		}

		public void Cancel(UnitVO unitVO, Action callback)
		{
			UnitRequest("travel/cancel", unitVO, callback);
		}

		public void Finish(UnitVO unitVO, Action callback)
		{
			UnitRequest("travel/finish", unitVO, callback);
		}

		public void ComeBack(UnitVO unitVO, Action<TravelRewardVO> callback)
		{
			Request("travel/come_back", Args("unit_id", unitVO.id), body =>
			{
				TravelRewardVO rewardVO = JsonHelper.Read<TravelRewardVO>(body, "travelRewardVO") ?? new TravelRewardVO();
				ReloadPlayer(() => ReloadInventory(() => callback(rewardVO)));
			});
		}

		public void ReturnUnit(UnitVO unitVO, Action callback)
		{
			UnitRequest("travel/return_unit", unitVO, callback);
		}

		static void UnitRequest(string endpoint, UnitVO unitVO, Action callback)
		{
			Request(endpoint, Args("unit_id", unitVO.id), body =>
			{
				PatchUnit(unitVO, JsonHelper.Get(body, "unitVO"));
				Call(callback);
			});
		}
	}
}
