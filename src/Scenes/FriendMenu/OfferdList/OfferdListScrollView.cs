/*
 * Feeds the friend request list to the table view, which lays it out with every row 118 units
 * tall.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalriren.UI;
using Jalriren.VO;



namespace Scenes.FriendMenu.OfferdList
{
	public class OfferdListScrollView : TableViewController<FriendOfferdVO>
	{
		public void Init(List<FriendOfferdVO> vos)
		{
			tableData = vos;
			UpdateContents();
		}

		protected override float CellHeightAtIndex(int index)
		{
			return 118f;
		}
	}
}
