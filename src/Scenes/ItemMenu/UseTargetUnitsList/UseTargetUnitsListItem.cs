using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.ItemMenu.UseTargetUnitsList
{
	/// <summary>
	/// One candidate unit for an item: its info panel; a tap calls the row's callback with the unit.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class UseTargetUnitsListItem : TableViewCell<UseTargetUnitsListItemVO>
	{
		[SerializeField]
		private UnitInfoGameObject _unitInfo;

		private UseTargetUnitsListItemVO _vo;

		private void Awake()
		{
			GetComponent<Button>().onClick.AddListener(() =>
			{
				if (_vo != null && _vo.callback != null)
				{
					_vo.callback(_vo.unitVO);
				}
			});
		}

		public override void UpdateContent(UseTargetUnitsListItemVO itemData)
		{
			_vo = itemData;
			_unitInfo.SetData(itemData.unitVO, itemData.texture);
		}
	}
}
