/*
 * Scrolling member list: Init replaces the table data and redraws, and every row uses one
 * configurable height, 136 by default.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalriren.UI;
using Jalriren.VO;

namespace Scenes.School.Raidmatching {
	public class RoomMembersScrollView : TableViewController<RoomMembersListItemVO> {

		[SerializeField]
		private float _cellHeightAtIndex = 136;

		public void Init(List<RoomMembersListItemVO> vos) {
			tableData = vos;
			UpdateContents ();
		}

		protected override float CellHeightAtIndex(int index) {
			return _cellHeightAtIndex;
		}
	}
}
