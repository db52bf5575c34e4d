/*
 * Both buttons wait for LoadAllEquipments to finish before loading their list scene, whose first
 * callback queues the wearers' face icons. The return button goes to UnitMenu.
 */
using Jalriren.Core;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The equipment menu hub: enchanting and disenchanting. The equipment is read first, because both
	/// lists are built from App.core.equipmentVOs.
	/// </summary>
	public class EquipmentMenuSceneController : SceneControllerBase
	{
		public override string sceneName
		{
			get { return "EquipmentMenu"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = () => SceneLoader.Instance.LoadSceneAsync("UnitMenu");
		}

		public void OnClickEnchantButton()
		{
			// The list scene is loaded only inside this callback because its rows are built from
			// App.core.equipmentVOs on entry.
			App.proxy.inventoryProxy.LoadAllEquipments(() =>
			{
				SceneLoader.Instance.LoadSceneAsync("EnchantTargetEquipmentList", controller =>
				{
					(controller as EnchantTargetEquipmentListSceneController).BuildLoadAsseBundleNameList();
				});
			});
		}

		public void OnClickDisenchantButton()
		{
			App.proxy.inventoryProxy.LoadAllEquipments(() =>
			{
				SceneLoader.Instance.LoadSceneAsync("DisenchantTargetEquipmentList", controller =>
				{
					(controller as DisenchantTargetEquipmentListSceneController).BuildLoadAsseBundleNameList();
				});
			});
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
