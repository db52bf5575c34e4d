/*
 * Fills the window from the equipment before and after, the enchantment gained and the wearer's
 * face. Closing starts the close animation and loads the enchant target list, whose first callback
 * queues wearer icons before it enters.
 */
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The result of an enchantment: the equipment after it and the enchantment gained. Closing returns to
	/// the enchant target list.
	/// </summary>
	public class EnchantResultWindow : WindowBase
	{
		[SerializeField]
		private EquipmentInfoGameObject _equipmentInfo;
		[SerializeField]
		private Text _enchantDescription;
		[SerializeField]
		private Text _enchantCount;
		[SerializeField]
		private RawImage _equippingUnitIcon;

		private EquipmentVO _afterEquipmentVO;

		public void Initialize(EquipmentVO before, EquipmentVO after, EnchantInfoVO enchantInfo, EquipmentIconTextures textures, Texture2D equippingUnitTexture = null)
		{
			_afterEquipmentVO = after;
			_equipmentInfo.SetData(after, textures);
			// A null enchantment shows an empty description.
			_enchantDescription.text = enchantInfo == null ? "" : enchantInfo.description;
			// Shows the count change, for example "2 → 3".
			_enchantCount.text = before.enchant_count + " → " + after.enchant_count;
			_equippingUnitIcon.texture = equippingUnitTexture;
			// Without a wearer texture the icon is disabled rather than shown empty.
			_equippingUnitIcon.enabled = equippingUnitTexture != null;
		}

		public void OnClickCloseButton()
		{
			AnimationClose();
			SceneLoader.Instance.LoadSceneAsync("EnchantTargetEquipmentList", (controller) =>
			{
				var listController = controller as EnchantTargetEquipmentListSceneController;
				listController.BuildLoadAsseBundleNameList();
			}, (controller) => { });
		}

		protected override void Dispose()
		{
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
