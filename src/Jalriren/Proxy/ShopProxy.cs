using System;
using LitJson;
using Jalriren.Json;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Sells items: the money lands in App.core.playerVO and the bag is re-read before the callback.
	/// </summary>
	public class ShopProxy : ProxyBase
	{
		public void Sell(int shopCode, int itemCode, int num, bool flag, Action callback)
		{
			Request("shop/sell", Args("shop_code", shopCode, "item_code", itemCode, "num", num, "flag", flag), body =>
			{
				MergePlayer(JsonHelper.Get(body, "playerVO"));
				ReloadInventory(callback);
			});
		}
	}
}
