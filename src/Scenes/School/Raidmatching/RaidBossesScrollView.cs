/*
 * A scroll view for boss items. Init swaps in a new list and redraws it, and every row has one
 * fixed height.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Jalriren.Core;
using Jalriren.VO;
using Jalriren.UI;

namespace Scenes.School.Raidmatching
{
	public class RaidBossesScrollView : TableViewController<PopBossesListItemVO>
	{
		[SerializeField]
		float _cellHeightAtIndex = 136;

		#region implemented abstract members of TableViewController
		public void Init(List<PopBossesListItemVO> vos)
		{
			tableData = vos;
			UpdateContents();
		}

		protected override float CellHeightAtIndex (int index)
		{
			// The index is ignored, so every row uses the serialized height.
			return _cellHeightAtIndex;
		}
		#endregion
	}
}
