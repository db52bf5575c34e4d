/*
 * Describes one shop entry: prices in money, points and a currency, purchase limits, and the count
 * the player holds.
 */
using LitJson;

namespace Jalriren.VO
{
	public class PaymentShopVO
	{
		public const int PAYMENT_METHODS_MONEY = 1;
		public const int PAYMENT_METHODS_POINT = 3;
		public const int PAYMENT_METHODS_CURRENCY_POINT = 4;

		public	int		id;
		public	int		code;
		public	int		item_code;
		public	string	print_name;
		public	string	print_description;
		public	string	icon_path;
		public	int		item_count;
		public	int		buy_point_price;
		public	int		buy_money_price;
        public  int     buy_currency_master_code;
		public  int		buy_currency_master_price;
		public	int		buy_limit_count;
		public	bool	over_buy_limit;
		public	int		available_buy_count;
		public	int		has_num;
        public  int     item_limit_quantity;

        /**
         * マートアイテムの持ち数が上限に達しているかどうか
         */
        public bool over_item_limit_quantity {
            get {
                // True once the held count reaches the cap, e.g. has_num 10 with
                // item_limit_quantity 10 gives true; with item_limit_quantity left at 0, every
                // entry counts as over the limit.
                return has_num >= item_limit_quantity;
            }
        }
	}
}
