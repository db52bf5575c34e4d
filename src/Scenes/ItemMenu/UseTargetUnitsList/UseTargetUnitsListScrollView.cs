using System.Collections.Generic;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.ItemMenu.UseTargetUnitsList
{
	/// <summary>
	/// The units an item can be used on: one UseTargetUnitsListItem row per entry.
	/// </summary>
	public class UseTargetUnitsListScrollView : TableViewController<UseTargetUnitsListItemVO>
	{
		[SerializeField]
		private float _cellHeightAtIndex = 120f;

		/// <summary>
		/// Replaces all rows; an empty list clears the view.
		/// </summary>
		public void Init(List<UseTargetUnitsListItemVO> vos)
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
