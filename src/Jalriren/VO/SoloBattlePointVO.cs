using System.Collections.Generic;
using UnityEngine;

namespace Jalriren.VO
{
	/// <summary>
	/// One point of a solo field map: where it is, what it shows, what fight it holds and which
	/// points it leads to.
	/// </summary>
	public class SoloBattlePointVO
	{
		public int code;
		public int kind;					// 0:通常の地点
		public bool cleared;
		public int enemy_group_code;		// 0:敵なし
		public int field_map_part_code;
		public int field_map_object_code;	// 0:なし
		public int[] indexes = new int[2];	// 行, 列
		public List<int> relations = new List<int>();	// 繋がっている地点のcode

		// クライアント側で設定
		public GameObject mapPartGO;
		public GameObject mapObjectGO;
	}
}
