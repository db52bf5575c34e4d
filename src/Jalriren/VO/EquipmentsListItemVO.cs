/*
 * Holds what an equipment list row needs: the equipment, its icon textures, the equipping unit's
 * texture, a status type and tap callbacks.
 */
using UnityEngine;
using System;
using Jalriren.UI;
using Jalriren.VO;

namespace Jalriren.VO {
	public class EquipmentsListItemVO {
		public EquipmentVO equipmentVO;
		public EquipmentIconTextures equipmentIconTexture;
		public Texture2D equippingUnitTexture;
		public int currentStatusType;
		public Action<EquipmentVO> callback;
		public Action<EquipmentVO> longTapCallback;
	}
}
