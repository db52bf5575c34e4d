namespace Jalriren.VO
{
	/// <summary>
	/// A select summon: the unit it gives and what it takes (summon items and souls).
	/// </summary>
	public class SummonVO
	{
		public int code;
		public string job_name;
		public int require_soul_code;
		public int require_soul_num;
		public int require_almighty_soul_num;	// 万能魂で代用するときの必要数
		public int has_item_num;				// 所持している型紙の数
		public SummonItemVO summon_itemVO;
		public UnitVO summonUnitVO;

		/// <summary>
		/// The summon item and how many of it one summon takes.
		/// </summary>
		public class SummonItemVO
		{
			public string name;
			public int item_num;	// 必要数
		}
	}
}
