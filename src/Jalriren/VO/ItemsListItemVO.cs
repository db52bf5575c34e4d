/*
 * Bundles an item, its icon textures, and tap and long-tap callbacks for one list row.
 */
using System;
using Jalriren.UI;
using Jalriren.VO;

namespace Jalriren.VO {
	public class ItemsListItemVO {
		public ItemVO itemVO;
		public ItemIconTextures itemIconTextures;
		public Action<ItemVO> callback;
		public Action<ItemVO> longTapCallback;
	}
}
