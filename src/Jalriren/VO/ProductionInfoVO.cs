/*
 * Describes one production recipe: required profession level, money and items, success and fumble
 * rates, and the resulting equipment. KindLabel turns kind into a display label, and reequipment
 * takes one of the REEQUIPMENT values. has_require_items starts true.
 */
using System.Collections.Generic;

namespace Jalriren.VO
{
    public class ProductionInfoVO {
		private const int KIND_WEAPON_BLACKSMITH = 1;
		private const int KIND_ARMOR_BLACKSMITH  = 2;
		private const int KIND_HANDCRAFT         = 3;
		private const int KIND_TAILORING         = 4;

        public const int REEQUIPMENT_NONE       = 0;
        public const int REEQUIPMENT_OK         = 1;
        public const int REEQUIPMENT_NG         = 2;

		public int code;
		public int kind;
		public int required_profession_level;
		public bool can_produce_level;
		public int required_money;
		public List<ProductionRequireItemVO> require_items;
        public bool has_require_items = true;
        public EquipmentVO success_master;
        public int reequipment;
        public int success_rate;
        public int fumble_rate;
        public bool enable_item;

        public string KindLabel()
		{
			string label = string.Empty;
			// Kinds 1 to 4 map to the four craft labels; any other kind returns an empty string.
			switch(kind){
			case KIND_WEAPON_BLACKSMITH:
				label = "武器鍛冶";
				break;
			case KIND_ARMOR_BLACKSMITH:
				label = "防具鍛冶";
				break;
			case KIND_HANDCRAFT:
				label = "工芸";
				break;
			case KIND_TAILORING:
				label = "裁縫";
				break;
			}
			return label;
		}
    }
}
