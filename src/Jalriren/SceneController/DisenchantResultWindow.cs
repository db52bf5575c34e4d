/*
 * Result popup shown after a disenchant. It shows the description of the affected enchant and
 * keeps the resulting equipment and textures so a detail window can be opened later. Closing
 * returns to the disenchant target list.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.Enum;
using Jalriren.Core;
using Jalriren.Util;

using Jalriren.VO;
using Jalriren.UI;

namespace Jalriren.SceneController
{
	public class DisenchantResultWindow : WindowBase
	{
		// ====================================
		// Member variables
		// ====================================

		/// <summary>
		/// 強化後の装備
		/// </summary>
		private EquipmentVO _afterEquipmentVO;

		/// <summary>
		/// 装備者アイコンテクスチャ
		/// </summary>
		private Texture2D _equippingUnitTexture;

		/// <summary>
		/// 装備アイコンテクスチャ
		/// </summary>
		private EquipmentIconTextures _equipmentIconTextures;

		/// <summary>
		/// 装備情報を表示する窓のPrefab
		/// </summary>
		[SerializeField]
		private GameObject _disenchantResultDetailWindowPrefab;



		// ====================================
		// Operater methods
		// ====================================

		public void Initialize(EquipmentVO beforeEquipmentVO, EquipmentVO afterEquipmentVO, EnchantInfoVO enchantInfoVO, EquipmentIconTextures equipmentIconTextures, Texture2D equippingUnitTexture=null)
		{
			// Kept for OnClickDetailButton; the detail window is created only if the player asks
			// for it.
			_afterEquipmentVO = afterEquipmentVO;
			_equipmentIconTextures = equipmentIconTextures;
			_equippingUnitTexture = equippingUnitTexture;

			// The text is found by name: first the EnchantDescription object, then a Text inside
			// it.
			var awakeningText = transform.FindDeep ("EnchantDescription").FindDeep ("Text").GetComponent<Text>();
			awakeningText.text = enchantInfoVO.description;
		}

		public void OnClickDetailButton ()
		{
			var disenchantResultDetailWindow = Instantiate (_disenchantResultDetailWindowPrefab).GetComponent<DisenchantResultDetailWindow> ();
			// The same equipment textures and wearer texture are passed on, so no new textures are
			// loaded here.
			disenchantResultDetailWindow.Initialize (_afterEquipmentVO, _equipmentIconTextures, _equippingUnitTexture);
			WindowManager.OpenWithModal (disenchantResultDetailWindow);	
		}

		public void OnClickCloseButton()
		{
			// The close animation starts at the same time as the next scene begins loading
			// asynchronously.
			AnimationClose ();
			SceneLoader.Instance.LoadSceneAsync("DisenchantTargetEquipmentList", (controller) =>
				{
					var tmpController = controller as DisenchantTargetEquipmentListSceneController;
					tmpController.BuildLoadAsseBundleNameList();
				},
				(controller) => {}
			);
		}

		protected override void Dispose ()
		{
			// The base cleanup runs first, then the window's own GameObject is destroyed.
			base.Dispose ();

			Destroy(gameObject);
		}
	}
}
