/*
 * A scroll view for room items. Init replaces the table data and redraws it, and every row has the
 * same height.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Jalriren.UI;
using Jalriren.Core;
using Jalriren.VO;

using Scenes.School.Raidmatching;

namespace Scenes.School.Raidmatching
{
	public class JoinRoomsScrollView : TableViewController<JoinRoomsListItemVO>
	{
		[SerializeField]
		float _cellHeightAtIndex = 136;

		#region implemented abstract members of TableViewController
		public void Init(List<JoinRoomsListItemVO> vos)
		{
			tableData = vos;
			UpdateContents();
		}

		protected override float CellHeightAtIndex (int index)
		{
			return _cellHeightAtIndex;
		}
		#endregion
	}
}
