/*
 * Scrolling table of rental entries: Init replaces the data and redraws it, and every row is a
 * fixed 118 high.
 */
using System.Collections.Generic;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.ExpeditionMenu.Solo
{
	public class PlayerRentalListScrollView : TableViewController<PlayerRentalVO>
	{

		public void Init(List<PlayerRentalVO> vos) {
			tableData = vos;
			UpdateContents();
		}

		protected override float CellHeightAtIndex (int index)
		{
			return 118;
		}
	}
}
