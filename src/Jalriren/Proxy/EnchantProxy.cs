using System;
using LitJson;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Equipment enchanting: the current state of one equipment (unit_id = its wearer, 0 none) and the
	/// enchant itself, which uses up one enchant item (the bag is re-read).
	/// </summary>
	public class EnchantProxy : ProxyBase
	{
		public void EquipInfo(EquipmentVO equipmentVO, Action<EquipmentVO> callback)
		{
			Request("enchant/equip_info", Args("equipment_id", equipmentVO.id), body =>
			{
				JsonHelper.Merge(equipmentVO, JsonHelper.Get(body, "equipmentVO"));
				callback(equipmentVO);
			});
		}

		public void Enchant(EquipmentVO equipmentVO, EnchantVO enchantVO, Action<EquipmentVO, EnchantInfoVO> callback)
		{
			int itemCode = enchantVO != null && enchantVO.itemVO != null ? enchantVO.itemVO.code : 0;
			Request("enchant/enchant", Args("equipment_id", equipmentVO.id, "item_code", itemCode), body =>
			{
				JsonHelper.Merge(equipmentVO, JsonHelper.Get(body, "equipmentVO"));
				EnchantInfoVO enchantInfoVO = JsonHelper.Read<EnchantInfoVO>(body, "enchantInfoVO");
				ReloadInventory(() => callback(equipmentVO, enchantInfoVO));
			});
		}
	}
}
