/*
 * Plain data for one purchasable item: store product ids, price, sort order, and the charge and
 * free points it adds.
 */
using LitJson;

namespace Jalriren.VO
{
	public class PowerItemVO {
		public int add_charge_point;
		public int add_free_point;
		public string android_product_id;
		public string apple_product_id;
		public int code;
		public int id;
		public string name;
		public int price;
		public int sort_order;
	}
}
