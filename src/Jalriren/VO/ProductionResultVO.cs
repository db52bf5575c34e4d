/*
 * Reports one production attempt: result holds a PRODUCTION_RESULT value, and the object also
 * carries the base and produced equipment names and icons, the new equipment, and whether an item
 * was used. exp_kind_label turns kind into a craft label.
 */
namespace Jalriren.VO
{
    public class ProductionResultVO {
		/**
	   	 * 生産結果定数
	   	 */
		public const int PRODUCTION_RESULT_SUCCESS = 1; // 成功
		public const int PRODUCTION_RESULT_FAIL    = 2; // 失敗
        public const int PRODUCTION_RESULT_FAMBLE  = 3; // 失敗
		public const int PRODUCTION_KIND_WEAPON_BLACKSMITH  = 1;    // 武器鍛冶
		public const int PRODUCTION_KIND_ARMOR_BLACKSMITH   = 2;   // 防具鍛冶
		public const int PRODUCTION_KIND_HANDCRAFT          = 3;   // 工芸
		public const int PRODUCTION_KIND_TAILORING          = 4;    // 裁縫

		public string base_equipment_name;
		public string base_equipment_icon_path;
		public string production_equipment_name;
		public string production_equipment_icon_path;
		public int production_equipment_max_enchant_count;
		public EquipmentVO new_equipVO;
        public int result;
        public int kind;
        public bool use_item;

		public string exp_kind_label()
		{
			string label = string.Empty;
			// Uses the same 1-to-4 mapping as ProductionInfoVO.KindLabel; an unmatched kind gives
			// an empty string.
			switch(kind){
			case PRODUCTION_KIND_WEAPON_BLACKSMITH:
				label = "武器鍛冶";
				break;
			case PRODUCTION_KIND_ARMOR_BLACKSMITH:
				label = "防具鍛冶";
				break;
			case PRODUCTION_KIND_HANDCRAFT:
				label = "工芸";
				break;
			case PRODUCTION_KIND_TAILORING:
				label = "裁縫";
				break;
			}
			return label;
		}
    }
}
