/*
 * Shows one item row (icon, name, count) and forwards taps and long taps to the callbacks in the
 * row data. Awake attaches both handlers once, and each reads the data UpdateContent last stored,
 * so input before any content, or with a null callback, does nothing.
 */
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.ItemMenu.ItemsList
{
	/// <summary>
	/// One item row: icon, name and count. A tap calls the row's callback, a long tap its longTapCallback.
	/// </summary>
	[RequireComponent(typeof(Button))]
	[RequireComponent(typeof(LongTap))]
	public class ItemsListItem : TableViewCell<ItemsListItemVO>
	{
		[SerializeField]
		private ItemIcon _itemIcon;
		[SerializeField]
		private Text _itemName;
		[SerializeField]
		private Text _itemNum;

		private ItemsListItemVO _vo;

		private void Awake()
		{
			GetComponent<Button>().onClick.AddListener(() =>
			{
				if (_vo != null && _vo.callback != null)
				{
					_vo.callback(_vo.itemVO);
				}
			});
			GetComponent<LongTap>().onLongTap += () =>
			{
				if (_vo != null && _vo.longTapCallback != null)
				{
					_vo.longTapCallback(_vo.itemVO);
				}
			};
		}

		public override void UpdateContent(ItemsListItemVO itemData)
		{
			_vo = itemData;
			_itemIcon.SetItemIcon(itemData.itemVO, itemData.itemIconTextures);
			_itemName.text = itemData.itemVO.name;
			// The count reads as "x" followed by num, so a num of 3 shows "x3".
			_itemNum.text = "x" + itemData.itemVO.num;
		}
	}
}
