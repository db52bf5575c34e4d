using Jalriren.VO;

namespace Jalriren.VO {
	/// <summary>
	/// 各機能の開放
	/// </summary>
	public class FunctionOpenVO
	{
		/// <summary>
		/// 交易
		/// </summary>
		public int trade_scenario_code;

		/// <summary>
		/// 旅行すごろく
		/// </summary>
		public int travel_scenario_code;

		/// <summary>
		/// 調理
		/// </summary>
		public int cooking_scenario_code;

		/// <summary>
		/// 錬成(馬でつくれシンボルルーンをエンチャントの上書きの意）
		/// </summary>
		public int enchant_scenario_code;

		/// <summary>
		/// 生産(玄鉄つくれ)
		/// </summary>
		public int production_scenario_code;

		/// <summary>
		/// 精魂(まほれい)
		/// </summary>
		public int summon_scenario_code;

		/// <summary>
		/// 合成
		/// </summary>
		public int compose_scenario_code;

		/// <summary>
		/// 変質
		/// </summary>
		public int evolve_scenario_code;

		/// <summary>
		/// 庭園
		/// </summary>
		public int garden_scenario_code;

		/// <summary>
		/// 野良とマッチング(やらマッチ)
		/// </summary>
		public int matching_scenario_code;
	}
}
