using System;
using LitJson;
using Jalriren.Core;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Loads the passive ability masters and statuses into App.core.
	/// </summary>
	public class PassiveProxy : ProxyBase
	{
		public void LoadPassives(Action callback)
		{
			Request("passive/load", null, body =>
			{
				App.core.passiveAbilityVOs = JsonHelper.ToList<PassiveAbilityVO>(body, "passiveAbilityVOs");
				App.core.passiveStatusVOs = JsonHelper.ToList<PassiveStatusVO>(body, "passiveStatusVOs");
				Call(callback);
			});
		}
	}
}
