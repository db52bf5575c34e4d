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
	/// Helper players for an expedition: the rental list, and the field party (the chosen party plus
	/// the helper), which becomes App.core.fieldPartyUnitVOs.
	/// </summary>
	public class PlayerRentalProxy : ProxyBase
	{
		public void List(Action<List<PlayerRentalVO>> callback, Action<WWW> onError = null)
		{
			Request("player_rental/list", null, body => callback(JsonHelper.ToList<PlayerRentalVO>(body, "playerRentalVOs")), onError);
		}

		/// <summary>
		/// Own party units are merged into the own UnitVO objects; the helper's unit (isOwn false) is a
		/// new object.
		/// </summary>
		public void setFieldParty(int partyIndex, PlayerRentalVO helper, int areaCode, Action<List<UnitVO>> callback)
		{
			int helperId = helper == null ? 0 : helper.player_id;
			Request("player_rental/set_field_party", Args("party_index", PartyIndex(partyIndex), "helper_player_id", helperId, "area_code", areaCode), body =>
			{
				List<UnitVO> party = MergeFieldParty(JsonHelper.Get(body, "unitVOs"));
				App.core.fieldPartyUnitVOs = party;
				callback(party);
			});
		}
	}
}
