/*
 * Equipment list for picking what to disenchant. The base list is filtered down to equipment that
 * has at least one enchant. A tap fetches the item's current info and opens BeforeDisenchant with
 * it; a long tap opens a detail window over the per-type list the item came from.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.SceneController
{
	public class DisenchantTargetEquipmentListSceneController : EquipmentListSceneControllerBase
	{
		// ====================================
		// property
		// ====================================
		public override string sceneName
		{
			get
			{
				return "DisenchantTargetEquipmentList";
			}
		}

		public override string explainText
		{
			get
			{
				// This list shows no explanation text.
				return string.Empty;
			}
		}

		// ====================================
		// Member variables
		// ====================================

		/// <summary>
		/// 装備情報を表示する窓のPrefab
		/// </summary>
		[SerializeField]
		private GameObject _disenchantTargetDetailWindowPrefab;

		// ====================================
		// Operater methods
		// ====================================
		protected override void Awake()
		{
			base.Awake();

			onBeforeEnter += () =>
			{
			};

			onReturnButtonClickDefault = () =>
			{
				// Going back always leads to the equipment menu.
				SceneLoader.Instance.LoadSceneAsync("EquipmentMenu", (controller)=>{});
			};
		}

		protected override void OnClickListItemCallback(EquipmentVO equipmentVO, int itemIndex)
		{
			// Same flow as the detail window's disenchant button: fetch fresh info, then load
			// BeforeDisenchant with the wearer's icon registered only when a wearer is found.
			App.proxy.enchantProxy.EquipInfo(equipmentVO, (argEquipmentVO) => {
				var unitVO = UnitVO.FindBy(argEquipmentVO.unit_id);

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

		protected override void OnLongTapListItemCallback (EquipmentVO equipmentVO, int itemIndex)
		{
			// itemIndex is a position inside the per-type list, so the list chosen by type has to
			// be the one the tapped item came from. Type values other than 1 to 6 match no branch,
			// so Initialize is not called before the window opens.
			var disenchantTargetDetailWindow = Instantiate (_disenchantTargetDetailWindowPrefab).GetComponent<DisenchantTargetDetailWindow> ();

			// 装備に対してType指定
			if (equipmentVO.type == 1) {
				disenchantTargetDetailWindow.Initialize (_weaponsListItemVOs, itemIndex);
			} else if (equipmentVO.type == 2) {
				disenchantTargetDetailWindow.Initialize (_shieldsListItemVOs, itemIndex);
			} else if (equipmentVO.type == 3) {
				disenchantTargetDetailWindow.Initialize (_armorsListItemVOs, itemIndex);
			} else if (equipmentVO.type == 4) {
				disenchantTargetDetailWindow.Initialize (_armsListItemVOs, itemIndex);
			} else if (equipmentVO.type == 5) {
				disenchantTargetDetailWindow.Initialize (_lowerPartsListItemVOs, itemIndex);
			} else if (equipmentVO.type == 6) {
				disenchantTargetDetailWindow.Initialize (_accessoriesListItemVOs, itemIndex);
			}
			WindowManager.OpenWithModal (disenchantTargetDetailWindow);	
		}

		/// <summary>
		/// 付呪可能な装備一覧の内、強化されている装備のみのリストを返却する
		/// </summary>
		/// <returns>The default filter.</returns>
		/// <param name="currentFilter">Current filter.</param>
		protected override IEnumerable<EquipmentVO> GetDefaultFilter(IEnumerable<EquipmentVO> currentFilter)
		{
			// Only equipment whose enchant_count is above zero is kept; unenchanted items are
			// hidden from this list.
			return currentFilter.Where(equipmentVO => equipmentVO.enchant_count > 0);
		}
	}
}
