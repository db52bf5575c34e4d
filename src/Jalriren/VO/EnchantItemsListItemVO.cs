/*
 * Bundles one enchant entry with its selection flag, icon textures, and tap and long-tap handlers
 * for a list row.
 */
using System;
using Jalriren.UI;
using Jalriren.VO;

namespace Jalriren.VO {
	public class EnchantItemsListItemVO {
		public bool selected;
		public EnchantVO enchantVO;
		public ItemIconTextures itemIconTextures;
		public Action<EnchantVO> callback;
		public Action<EnchantVO> longTapCallback;
	}
}
