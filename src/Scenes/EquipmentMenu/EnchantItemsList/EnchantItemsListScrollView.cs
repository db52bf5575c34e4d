/*
 * Scroll view for the enchant item list. Every row has the same height, and Init replaces all row
 * data.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.UI;

using System.Collections.Generic;

using Scenes.EquipmentMenu.EquipmentsList;

namespace Scenes.EquipmentMenu.EnchantItemsList
{
	/// <summary>
	/// TableView のシンプルな実装例.
	/// </summary>
	public class EnchantItemsListScrollView : TableViewController<EnchantItemsListItemVO>
	{
		[SerializeField]
		private float _cellHeightAtIndex = 70f;

		public void Init(List<EnchantItemsListItemVO> vos)
		{
			// The new list replaces the old data completely, and the visible cells are refreshed
			// straight away.
			tableData = vos;
			UpdateContents();
		}

		protected override float CellHeightAtIndex(int index)
		{
			return _cellHeightAtIndex;
		}
	}
}
