using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Base of the item detail windows: shows the item in the ItemInfo child.
	/// </summary>
	public class ItemDetailWindowBase : WindowBase
	{
		protected ItemVO _itemVO;

		public void SetData(ItemVO itemVO, ItemIconTextures itemIconTextures)
		{
			_itemVO = itemVO;
			gameObject.FindDeep<ItemInfoGameObject>("ItemInfo", true).SetData(itemVO, itemIconTextures);
		}

		public void OnClickCloseButton()
		{
			AnimationClose();
		}

		protected override void Dispose()
		{
			_itemVO = null;
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
