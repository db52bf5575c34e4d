using System.Collections.Generic;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.ItemMenu.ItemsList
{
	/// <summary>
	/// The bag's item list: one ItemsListItem row per entry.
	/// </summary>
	public class ItemsListScrollView : TableViewController<ItemsListItemVO>
	{
		[SerializeField]
		private float _cellHeightAtIndex = 100f;

		/// <summary>
		/// Replaces all rows; an empty list clears the view.
		/// </summary>
		public void Init(List<ItemsListItemVO> vos)
		{
			tableData = vos;
			UpdateContents();
		}

		protected override float CellHeightAtIndex(int index)
		{
			return _cellHeightAtIndex;
		}
	}
}
