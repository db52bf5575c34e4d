using System;
using LitJson;
using Jalriren.Core;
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
				EquipmentVO afterEquipmentVO = Replace(equipmentVO, JsonHelper.Read<EquipmentVO>(body, "equipmentVO"));
				EnchantInfoVO enchantInfoVO = JsonHelper.Read<EnchantInfoVO>(body, "enchantInfoVO");
				ReloadInventory(() => callback(afterEquipmentVO, enchantInfoVO));
			});
		}

		/// <summary>
		/// Removes the equipment's last enchant; the callback gets the equipment after it and the enchant removed.
		/// </summary>
		public void Disenchant(EquipmentVO equipmentVO, Action<EquipmentVO, EnchantInfoVO> callback)
		{
			Request("enchant/disenchant", Args("equipment_id", equipmentVO.id), body =>
			{
				callback(Replace(equipmentVO, JsonHelper.Read<EquipmentVO>(body, "equipmentVO")), JsonHelper.Read<EnchantInfoVO>(body, "enchantInfoVO"));
			});
		}

		/// <summary>
		/// The answer as a new VO in the equipment list, so the caller still holds the equipment as it was before.
		/// </summary>
		private static EquipmentVO Replace(EquipmentVO beforeEquipmentVO, EquipmentVO afterEquipmentVO)
		{
			int index = App.core.equipmentVOs.IndexOf(beforeEquipmentVO);
			if (index >= 0)
			{
				App.core.equipmentVOs[index] = afterEquipmentVO;
			}
			return afterEquipmentVO;
		}
	}
}
