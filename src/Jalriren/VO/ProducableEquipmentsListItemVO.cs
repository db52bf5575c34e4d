/*
 * Bundles a production entry with the prior equipment, its equipping unit and their textures for a
 * list row; tap passes the production entry, and long tap passes the equipment.
 */
using UnityEngine;
using System;
using Jalriren.UI;
using Jalriren.VO;

namespace Jalriren.VO {
	public class ProducableEquipmentsListItemVO {
		public ProductionInfoVO productionVO;
		public EquipmentVO preEquipmentVO;
		public UnitVO equippingUnitVO;
		public EquipmentIconTextures equipmentIconTexture;
		public Texture2D equippingUnitTexture;
		public int currentStatusType;
		public Action<ProductionInfoVO> callback;
		public Action<EquipmentVO> longTapCallback;
	}
}
