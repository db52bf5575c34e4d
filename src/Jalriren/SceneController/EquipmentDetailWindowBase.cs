using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Base of the equipment detail windows: the equipment in the EquipmentInfo child, the wearer's face in EquippingUnitIcon.
	/// </summary>
	public class EquipmentDetailWindowBase : WindowBase
	{
		protected EquipmentVO _equipmentVO;

		protected void SetData(EquipmentVO equipmentVO, EquipmentIconTextures equipmentIconTextures, Texture2D equippingUnitTexture)
		{
			_equipmentVO = equipmentVO;
			gameObject.FindDeep<EquipmentInfoGameObject>("EquipmentInfo", true).SetData(equipmentVO, equipmentIconTextures);
			var unitIcon = gameObject.FindDeep<RawImage>("EquippingUnitIcon", true);
			if (unitIcon != null)
			{
				unitIcon.texture = equippingUnitTexture;
				unitIcon.gameObject.SetActive(equippingUnitTexture != null);
			}
		}

		public void OnClickCloseButton()
		{
			AnimationClose();
		}

		protected override void Dispose()
		{
			_equipmentVO = null;
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
