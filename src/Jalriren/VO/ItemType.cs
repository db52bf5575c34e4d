namespace Jalriren.VO
{
	/// <summary>
	/// Item kinds compared with ItemVO.item_type (the same codes as ItemVO's ITEM_TYPE_ constants).
	/// </summary>
	public static class ItemType
	{
		public const int SKILL_ITEM = 80;       // ITEM_TYPE_INHERITANCE_SKILL 奥義
		public const int DOPING_ITEM = 90;      // ITEM_TYPE_DOPING 薬
		public const int JOB_ITEM = 100;        // ITEM_TYPE_EXP_JOB ジョブ経験値増加
		public const int MERIT_ITEM = 101;      // ITEM_TYPE_EXP_MERIT 心技体経験値増加
		public const int PROFICIENT_ITEM = 105; // ITEM_TYPE_EXP_PROFICIENT 武器防具熟練度増加
	}
}
