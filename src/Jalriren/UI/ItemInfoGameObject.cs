/*
 * Keeps the given ItemVO and writes its icon, name, count and description.
 */
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// An item's icon, name, count and description.
	/// </summary>
	public class ItemInfoGameObject : MonoBehaviour
	{
		[SerializeField]
		private ItemIcon _itemIcon;
		[SerializeField]
		private Text _itemName;
		[SerializeField]
		private Text _itemNum;
		[SerializeField]
		private Text _description;

		public ItemVO itemVO { get; private set; }

		public void SetData(ItemVO itemVO, ItemIconTextures itemIconTextures)
		{
			// Held so callers can read back which item is shown.
			this.itemVO = itemVO;
			_itemIcon.SetItemIcon(itemVO, itemIconTextures);
			_itemName.text = itemVO.name;
			// The count is shown with an "x" prefix, so num 3 gives "x3".
			_itemNum.text = "x" + itemVO.num;
			_description.text = itemVO.description;
		}
	}
}
