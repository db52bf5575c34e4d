/*
 * Table view over travel list items. Init replaces the data and redraws it, and every row is 110
 * units tall.
 */
using Jalriren.UI;
using Jalriren.VO;
using System.Collections.Generic;

namespace Scenes.UnitMenu.TravelUnitsList
{
	public class TravelUnitsListScrollView : TableViewController<UnitsListItemVO>
	{
		public void Init(List<UnitsListItemVO> vos)
		{
			tableData = vos;
			UpdateContents();
		}

		protected override float CellHeightAtIndex(int index)
		{
			return 110f;
		}
	}
}
