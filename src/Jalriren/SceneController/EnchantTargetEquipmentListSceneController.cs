using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The equipment that can be enchanted. A tap reads the equipment's state and opens BeforeEnchant with
	/// the enchant items (勾玉) of the bag that fit it.
	/// </summary>
	public class EnchantTargetEquipmentListSceneController : EquipmentListSceneControllerBase
	{
		public override string sceneName
		{
			get { return "EnchantTargetEquipmentList"; }
		}

		public override string explainText
		{
			get { return string.Empty; }
		}

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = () =>
			{
				SceneLoader.Instance.LoadSceneAsync("EquipmentMenu", (controller) => { });
			};
		}

		protected override void OnClickListItemCallback(EquipmentVO equipmentVO, int itemIndex)
		{
			App.proxy.enchantProxy.EquipInfo(equipmentVO, (argEquipmentVO) =>
			{
				var unitVO = UnitVO.FindBy(argEquipmentVO.unit_id);
				var enchantVOs = BuildEnchantVOs(argEquipmentVO);
				SceneLoader.Instance.LoadSceneAsync("BeforeEnchant",
					(controller) =>
					{
						if (unitVO != null)
						{
							(controller as BeforeEnchantSceneController).BuildLoadAsseBundleNameList(unitVO.face_icon_image_path);
						}
					},
					(controller) =>
					{
						(controller as BeforeEnchantSceneController).Initialize(argEquipmentVO, enchantVOs, unitVO);
					});
			});
		}

		/// <summary>
		/// A long tap shows the equipment's description.
		/// </summary>
		protected override void OnLongTapListItemCallback(EquipmentVO equipmentVO, int itemIndex)
		{
			WindowManager.OpenWithModal(ConfirmWindow.Build(equipmentVO.name, equipmentVO.description, null, "閉じる"), true);
		}

		protected override IEnumerable<EquipmentVO> GetDefaultFilter(IEnumerable<EquipmentVO> currentFilter)
		{
			return currentFilter.Where(equipmentVO => equipmentVO.enchant_count < equipmentVO.max_enchant_count);
		}

		/// <summary>
		/// The bag's enchant items whose kind (1 weapon, 2 armour, 3 accessory, 11-16 one weapon type) fits the
		/// equipment.
		/// </summary>
		private static List<EnchantVO> BuildEnchantVOs(EquipmentVO equipmentVO)
		{
			var enchantVOs = new List<EnchantVO>();
			if (App.core.bagVO == null || App.core.bagVO.itemVOs == null)
			{
				return enchantVOs;
			}
			foreach (ItemVO itemVO in App.core.bagVO.itemVOs)
			{
				if (itemVO.item_type != ItemVO.ITEM_TYPE_ENCHANT || itemVO.num <= 0 || !Fits(itemVO.enchant_item_kind, equipmentVO))
				{
					continue;
				}
				var enchantVO = new EnchantVO();
				enchantVO.itemVO = itemVO;
				// The item's own enchantment is its one candidate, at its effect value.
				enchantVO.enchant_infoVO.Add(new EnchantInfoVO { description = itemVO.description, ratio = itemVO.exp_value });
				enchantVOs.Add(enchantVO);
			}
			return enchantVOs;
		}

		private static bool Fits(int kind, EquipmentVO equipmentVO)
		{
			if (kind == 1)
			{
				return equipmentVO.type == 1;
			}
			if (kind == 2)
			{
				return equipmentVO.type >= 2 && equipmentVO.type <= 5;
			}
			if (kind == 3)
			{
				return equipmentVO.type == 6;
			}
			return equipmentVO.type == 1 && equipmentVO.equipment_type == kind - 10;
		}
	}
}
