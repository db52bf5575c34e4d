using System;
using System.Collections.Generic;
using LitJson;
using Jalriren.Core;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// The inventory: loads the bag and the important items into App.core (souls are items of type 400
	/// among them), loads the equipment list into App.core.equipmentVOs (unit details do not include
	/// equipment), and answers held counts from what is loaded.
	/// </summary>
	public class InventoryProxy : ProxyBase
	{
		public void LoadInventory(Action callback)
		{
			ReloadInventory(callback);
		}

		public void LoadAllEquipments(Action callback)
		{
			Request("inventory/equipments", null, body =>
			{
				App.core.equipmentVOs = JsonHelper.ToList<EquipmentVO>(body, "equipmentVOs");
				Call(callback);
			});
		}

		/// <summary>
		/// The held number of that important item, 0 when none.
		/// </summary>
		public int GetItemNumFromImportant(int itemCode)
		{
			if (App.core.importantItemVOs == null)
			{
				return 0;
			}
			ItemVO item = App.core.importantItemVOs.Find(i => i.code == itemCode);
			return item == null ? 0 : item.num;
		}

		/// <summary>
		/// The held number of that soul (bag and important items together), 0 when none.
		/// </summary>
		public static int GetItemNumFromSoul(int soulCode)
		{
			int num = 0;
			if (App.core.bagVO != null && App.core.bagVO.itemVOs != null)
			{
				App.core.bagVO.itemVOs.FindAll(i => i.code == soulCode).ForEach(i => num += i.num);
			}
			if (App.core.importantItemVOs != null)
			{
				App.core.importantItemVOs.FindAll(i => i.code == soulCode).ForEach(i => num += i.num);
			}
			return num;
		}

		public bool HasEnoughSoul(int soulCode, int num)
		{
			return GetItemNumFromSoul(soulCode) >= num;
		}

		/// <summary>
		/// The soul's name from the soul item masters (the held item's name when the master lacks it).
		/// </summary>
		public string GetSoulName(int soulCode)
		{
			GameInfoVO gameInfoVO = App.core.gameInfoVO;
			if (gameInfoVO != null && gameInfoVO.soulItemMasters != null && gameInfoVO.soulItemMasters.ContainsKey(soulCode))
			{
				return gameInfoVO.soulItemMasters[soulCode].name;
			}
			ItemVO held = FindHeldItem(soulCode);
			return held == null ? "" : held.name;
		}
	}
}
