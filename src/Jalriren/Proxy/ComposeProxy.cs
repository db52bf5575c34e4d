using System;
using LitJson;
using Jalriren.Core;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Unit composition: the book count, the estimate, and the compose itself (the base unit merged,
	/// the material unit removed from App.core.unitVOs, the bag re-read for the book).
	/// </summary>
	public class ComposeProxy : ProxyBase
	{
		public void Info(Action<int> callback)
		{
			Request("compose/info", null, body => callback(JsonHelper.Int(body, "secret_book_num")));
		}

		/// <summary>
		/// The estimated unit (a new object with the *_compose_estimate lists; no own unit changes)
		/// and the merit exp bonus.
		/// </summary>
		public void Confirm(UnitVO baseUnit, UnitVO material, Action<UnitVO, int> callback)
		{
			Request("compose/confirm", Args("base_unit_id", baseUnit.id, "material_unit_id", material.id), body =>
			{
				callback(JsonHelper.Read<UnitVO>(body, "unitVO"), JsonHelper.Int(body, "merit_exp_bonus"));
			});
		}

		public void Compose(UnitVO baseUnit, UnitVO material, bool useSecretBook, Action<UnitVO> callback)
		{
			Request("compose/compose", Args("base_unit_id", baseUnit.id, "material_unit_id", material.id, "use_secret_book", useSecretBook), body =>
			{
				PatchUnit(baseUnit, JsonHelper.Get(body, "unitVO"));
				OwnUnits.RemoveAll(u => u.id == material.id);
				UnitVO own = OwnUnits.Find(u => u.id == baseUnit.id) ?? baseUnit;
				ReloadInventory(() => callback(own));
			});
		}
	}
}
