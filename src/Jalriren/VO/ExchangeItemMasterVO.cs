/*
 * Holds an exchange recipe: up to three required item and count pairs, one reward, a scenario code
 * window, a limit and exchange dates.
 */
using System;

using Jalriren.VO;

namespace Jalriren.VO {
	/// <summary>
	/// 交換アイテム
	/// </summary>
	public class ExchangeItemMasterVO
	{
		public int id;
		public int code;
		public int sort_order;
		public string npc_codes;
		public string title;
		public int require_item_code1;
		public int require_count1;
		public int require_item_code2;
		public int require_count2;
		public int require_item_code3;
		public int require_count3;
		public int reward_item_code;
		public int reward_item_count;
		public string content;
		public int from_scenario_code;
		public int to_scenario_code;
		/// <summary>
		/// ExchangeItemVO.tradeAvailableNum applies the player's remaining count only when this is
		/// above 0.
		/// </summary>
		public int exchenge_limit;
		public DateTime from_exchange_day;
		public DateTime to_exchange_day;
	}
}
