/*
 * Detail window that shows a piece of equipment after disenchanting, using SetData from its base
 * class.
 */
using UnityEngine;


using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;


namespace Jalriren.SceneController
{
	public class DisenchantResultDetailWindow : EquipmentDetailWindowBase
	{
		// ====================================
		// Operater methods
		// ====================================

		public void Initialize (EquipmentVO afterEquipmentVO, EquipmentIconTextures equipmentIconTextures, Texture2D equippingUnitTexture=null)
		{
			SetData(afterEquipmentVO, equipmentIconTextures, equippingUnitTexture);
		}
	}
}
