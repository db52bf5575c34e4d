using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// 装備詳細ウィンドウの基底：EquipmentInfo の子に装備を、EquippingUnitIcon に装備中のユニットの顔を表示する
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
