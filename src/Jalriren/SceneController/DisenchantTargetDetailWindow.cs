/*
 * Long-tap detail window for equipment that can be disenchanted. Its button fetches fresh
 * equipment info and moves to the BeforeDisenchant scene, which it prepares through two load
 * callbacks.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Jalriren.Core;

using Jalriren.Util;
using Jalriren.Enum;
using Jalriren.VO;

using Jalriren.UI;

namespace Jalriren.SceneController
{
	public class DisenchantTargetDetailWindow : EquipmentDetailWindowBase
	{
		/// <summary>
		/// Position of the shown item within the list passed to Initialize.
		/// </summary>
		protected int _selectedIndex;

		// ====================================
		// Operater methods
		// ====================================

		public void Initialize (List<EquipmentsListItemVO> equipmentListItemVOs, int selectedIndex)
		{
			// selectedIndex has to be a valid index into equipmentListItemVOs.
			SetData(equipmentListItemVOs[selectedIndex].equipmentVO, equipmentListItemVOs[selectedIndex].equipmentIconTexture, equipmentListItemVOs[selectedIndex].equippingUnitTexture);
			_selectedIndex = selectedIndex;
		}

		public void OnClickDisenchantButton ()
		{
			// The request uses the equipment set by SetData. The scene changes only after the
			// server info returns.
			App.proxy.enchantProxy.EquipInfo (_equipmentVO, (argEquipmentVO) => {
				AnimationClose();
				var unitVO = UnitVO.FindBy(argEquipmentVO.unit_id);

				// The first callback adds the wearer's face icon to the assets to load; equipment
				// with no wearer skips it. The second callback passes the fresh equipment and the
				// wearer, which may be null.
				SceneLoader.Instance.LoadSceneAsync("BeforeDisenchant",
					(controller) =>
					{
						if (unitVO != null)
						{
							var tmpController = controller as BeforeDisenchantSceneController;
							tmpController.BuildLoadAsseBundleNameList(unitVO.face_icon_image_path);
						}
					},
					(controller) =>
					{
						var tmpController = controller as BeforeDisenchantSceneController;
						tmpController.Initialize(argEquipmentVO, unitVO);
					}
				);
			});
		}
	}
}
