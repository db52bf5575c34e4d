/*
 * Holds one equipment item's identity, trade flags, stat bonuses, per-attribute offense and
 * defense values and enchant data, plus numeric type codes for each equipment slot. Copy
 * overwrites an existing instance from another one, so callers can refresh a held object in place
 * instead of replacing the reference.
 */
using System.Collections.Generic;

using Jalriren.VO;

namespace Jalriren.VO {
	public class EquipmentVO
	{
		//武器種別
		public const int WEAPON_EQUIPMENT_TYPE_NONE = 0;
		/// <summary>
		/// Type codes are unique only within one slot: 1 means sword for weapons but heavy for
		/// shields and light for body, arm and leg armor, so a code must be read together with its
		/// slot.
		/// </summary>
		public const int WEAPON_EQUIPMENT_TYPE_SORD = 1;
		public const int WEAPON_EQUIPMENT_TYPE_SPEAR = 2;
		public const int WEAPON_EQUIPMENT_TYPE_AXE = 3;
		public const int WEAPON_EQUIPMENT_TYPE_BOW = 4;
		public const int WEAPON_EQUIPMENT_TYPE_MAGIC = 5;
		//盾種別
		public const int SHIELD_EQUIPMENT_TYPE_HEAVY = 1;
		public const int SHIELD_EQUIPMENT_TYPE_LIGHT = 2;
		//体防具
		public const int ARMOR_EQUIPMENT_TYPE_LIGHT = 1;
		public const int ARMOR_EQUIPMENT_TYPE_HEAVY = 2;
		public const int ARMOR_EQUIPMENT_TYPE_CLOTH = 3;
		//腕防具
		public const int ARM_EQUIPMENT_TYPE_LIGHT = 1;
		public const int ARM_EQUIPMENT_TYPE_HEAVY = 2;
		public const int ARM_EQUIPMENT_TYPE_CLOTH = 3;
		//脚防具
		public const int LOWER_PART_EQUIPMENT_TYPE_LIGHT = 1;
		public const int LOWER_PART_EQUIPMENT_TYPE_HEAVY = 2;
		public const int LOWER_PART_EQUIPMENT_TYPE_CLOTH = 3;

		public int id;
		public int player_id;
		public int unit_id; //指定されたキャラクターのユニットID
		public int code;
		public string name;
		public string icon_path;
		public int type;
		public string equipment_type_label;
		public int equipment_type;
		public int weapon_attribute;
		public bool tradable;
		public bool trashable;
		public string description;//商品説明文
		public int rarity;
		public int so;

		//強化関連
		public int enchant_count;
		public int max_enchant_count;
		public int lower_enchant_range;     //強化値レンジ下限
		public int max_enchant_range;       //強化値レンジ上限
		public int limit_enchant_count;
		public bool enchant_combo;
		public List<EnchantInfoVO> enchant_infoVOs;

		public string enchant_description;

		//装備可能キャラクタ
		public EquipmentUnitInfoVO unit_info;
		/// <summary>
		/// 購入価格
		/// </summary>
		public int buy_price;
		/// <summary>
		/// 売却価格
		/// </summary>
		public int sell_price;

		public int require_strength;
		public int require_intellect;
		/// <summary>
		/// 追加HP
		/// </summary>
		public int hp;
		/// <summary>
		/// 追加MP
		/// </summary>
		public int mp;
		/// <summary>
		/// 追加攻撃力
		/// </summary>
		public int strength;
		/// <summary>
		/// 追加魔力
		/// </summary>
		public int intellect;
		/// <summary>
		/// 追加素早さ
		/// </summary>
		public int agility;
		/// <summary>
		/// 追加技
		/// </summary>
		public int dexterity;
		/// <summary>
		/// 追加精神
		/// </summary>
		public int mind;

		//属性耐性
		public int offense_attr1;
		/// <summary>
		/// The offense and defense fields use the suffixes 1, 2, 3, 10, 11, 12, 20 and 21, matching
		/// the ATTRIBUTE_KIND constants in GameInfoVO; physical kind 0 has no field here.
		/// </summary>
		public int offense_attr2;
		public int offense_attr3;
		public int offense_attr10;
		public int offense_attr11;
		public int offense_attr12;
		public int offense_attr20;
		public int offense_attr21;
		public int defense_attr1;
		public int defense_attr2;
		public int defense_attr3;
		public int defense_attr10;
		public int defense_attr11;
		public int defense_attr12;
		public int defense_attr20;
		public int defense_attr21;

		/// <summary>
		/// Copies value fields one by one; rarity, so, enchant_count, max_enchant_count,
		/// limit_enchant_count, both enchant ranges, enchant_combo and enchant_infoVOs are not
		/// assigned, so they keep this instance's previous values.
		/// </summary>
		public void Copy(EquipmentVO a_equipmentVO){
			id = a_equipmentVO.id;
			player_id = a_equipmentVO.player_id;
			unit_id = a_equipmentVO.unit_id;
			code = a_equipmentVO.code;
			name = a_equipmentVO.name;
			icon_path = a_equipmentVO.icon_path;
			type = a_equipmentVO.type;
			equipment_type_label = a_equipmentVO.equipment_type_label;
			equipment_type = a_equipmentVO.equipment_type;
			weapon_attribute = a_equipmentVO.weapon_attribute;
			tradable = a_equipmentVO.tradable;
			trashable = a_equipmentVO.trashable;
			description = a_equipmentVO.description;
			enchant_description = a_equipmentVO.enchant_description;
			// unit_info is copied into an object this instance holds, reusing the current one or
			// creating one, rather than taking the source's reference; a null source sets it to
			// null.
			if (a_equipmentVO.unit_info != null) {
				if (unit_info == null) {
					unit_info = new EquipmentUnitInfoVO();
				}
				unit_info.Copy(a_equipmentVO.unit_info);
			} else {
				unit_info = null;
			}
			buy_price = a_equipmentVO.buy_price;
			sell_price = a_equipmentVO.sell_price;
			require_strength = a_equipmentVO.require_strength;
			require_intellect = a_equipmentVO.require_intellect;
			hp = a_equipmentVO.hp;
			mp = a_equipmentVO.mp;
			strength = a_equipmentVO.strength;
			intellect = a_equipmentVO.intellect;
			agility = a_equipmentVO.agility;
			dexterity = a_equipmentVO.dexterity;
			mind = a_equipmentVO.mind;
			offense_attr1 = a_equipmentVO.offense_attr1;
			offense_attr2 = a_equipmentVO.offense_attr2;
			offense_attr3 = a_equipmentVO.offense_attr3;
			offense_attr10 = a_equipmentVO.offense_attr10;
			offense_attr11 = a_equipmentVO.offense_attr11;
			offense_attr12 = a_equipmentVO.offense_attr12;
			offense_attr20 = a_equipmentVO.offense_attr20;
			offense_attr21 = a_equipmentVO.offense_attr21;
			defense_attr1 = a_equipmentVO.defense_attr1;
			defense_attr2 = a_equipmentVO.defense_attr2;
			defense_attr3 = a_equipmentVO.defense_attr3;
			defense_attr10 = a_equipmentVO.defense_attr10;
			defense_attr11 = a_equipmentVO.defense_attr11;
			defense_attr12 = a_equipmentVO.defense_attr12;
			defense_attr20 = a_equipmentVO.defense_attr20;
			defense_attr21 = a_equipmentVO.defense_attr21;
		}
	}
}
