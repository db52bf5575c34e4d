using System;
using LitJson;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// The paid shop: the player's paid and free points, and one shop item (billing itself is not here).
	/// </summary>
	public class PaymentShopProxy : ProxyBase
	{
		public void BuyInformation(Action<BuyInformationVO> callback)
		{
			Request("payment_shop/buy_information", null, body => callback(JsonHelper.Read<BuyInformationVO>(body, "buyInformationVO") ?? new BuyInformationVO()));
		}

		public void Item(int itemCode, Action<PaymentShopVO> callback)
		{
			Request("payment_shop/item", Args("item_code", itemCode), body => callback(JsonHelper.Read<PaymentShopVO>(body, "paymentShopVO")));
		}
	}
}
