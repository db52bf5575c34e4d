/*
 * Combines an exchange recipe with the player's held counts to decide whether the exchange is
 * possible and how many times it can run. Both achived and tradeAvailableNum dereference
 * exchangeItemMasterVO, so it must be set first.
 */
using Jalriren.VO;
using Jalriren.UI;

namespace Jalriren.VO {
	/// <summary>
	/// 交換アイテム
	/// </summary>
	public class ExchangeItemVO
	{
		public string exchange_require_item_name1;
		public string exchange_require_item_icon_path1;
		public int exchange_require_item_rarity1;
		public string exchange_require_item_name2;
		public string exchange_require_item_icon_path2;
		public int exchange_require_item_rarity2;
		public string exchange_require_item_name3;
		public string exchange_require_item_icon_path3;
		public string exchange_reward_item_name;
		public string exchange_reward_item_icon_path;
		public int exchange_require_item_rarity;
		public int exchange_reward_item_rarity;

		/// <summary>
		/// 持っている交換条件アイテム数 1
		/// </summary>
		public int has_require_item_num1;
		/// <summary>
		/// 持っている交換条件アイテム数 2
		/// </summary>
		public int has_require_item_num2;
		/// <summary>
		/// 持っている交換条件アイテム数 3
		/// </summary>
		public int has_require_item_num3;

		
		/// <summary>
		/// 持っている交換品アイテム数
		/// </summary>
		public int has_reward_item_num;

		/// <summary>
		/// 報酬アイテムの所持制限値
		/// </summary>
		public int reward_item_limit_quantity;

		/// <summary>
		/// 交換回数(-1だとカウントしない)
		/// </summary>
		public int exchenge_limit_num;

		/// <summary>
		/// 交換
		/// </summary>
		public ExchangeItemMasterVO exchangeItemMasterVO;
		public ItemIconTextures itemIconTexture;

		/// <summary>
		/// True when each held count meets its requirement; a slot requiring 0 passes whenever its
		/// held count is 0 or more.
		/// </summary>
		public bool achived
		{
			get {
				return (has_require_item_num1 >= exchangeItemMasterVO.require_count1 && 
						has_require_item_num2 >= exchangeItemMasterVO.require_count2 && 
						has_require_item_num3 >= exchangeItemMasterVO.require_count3);
			}
		}

		public int tradeAvailableNum
		{
			get	{

				// Holding nothing in every slot returns 0 before any division, even if no slot
				// requires items.
				if (has_require_item_num1 <= 0 && has_require_item_num2 <= 0 && has_require_item_num3 <= 0)
				{
					return 0;
				}

				int result = -1;
				
				// Takes the minimum of held divided by required over slots with a positive
				// requirement, using integer division: holding 7, 3, 0 against 2, 1, 0 gives 7/2=3
				// and 3/1=3, with slot 3 skipped, so 3.
				if (exchangeItemMasterVO.require_count1 > 0)
				{
					int calc = has_require_item_num1 / exchangeItemMasterVO.require_count1;
					
					// result < 0 means "unset"; a slot that gives 0 keeps the result at 0.
					if (result < 0 || result > calc)
					{
						result = calc;
					}
				}

				if (exchangeItemMasterVO.require_count2 > 0)
				{
					int calc = has_require_item_num2 / exchangeItemMasterVO.require_count2;
					
					if (result < 0 || result > calc)
					{
						result = calc;
					}
				}

				if (exchangeItemMasterVO.require_count3 > 0)
				{
					int calc = has_require_item_num3 / exchangeItemMasterVO.require_count3;
					
					if (result < 0 || result > calc)
					{
						result = calc;
					}
				}

				// A positive master limit caps the result at the remaining count, so 3 becomes 1
				// when exchenge_limit_num is 1; if no slot has a positive requirement and the cap
				// does not apply, -1 is returned.
				if(exchangeItemMasterVO.exchenge_limit > 0 && exchenge_limit_num < result ){
					result = exchenge_limit_num;
				}

				return result;
			}
		}

	}
}
