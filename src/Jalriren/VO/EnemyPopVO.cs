/*
 * Describes an enemy spawn point on a field grid, with its unit, an optional required item and a
 * drop list.
 */
using System.Collections.Generic;

using Jalriren.VO;

namespace Jalriren.VO {
	public class EnemyPopVO
	{
		public int id;
		public int code;
		public EnemyUnitVO enemyUnitVO;
		public string description;
		public int row;
		public int column;
		public bool require_item_flg;
		public ItemVO require_item;
		public bool matching_enable;
		public List<ItemVO> drop_items = new List<ItemVO>();
	}

	public class EnemyUnitVO : UnitVOBase
	{
		public int code;
		public string chip_path;
		public string thumb_small_path;
		public string thumb_large_path;
		public string graphic;
		public string size;
		public int real_hp;
		public int real_mp;
		public int max_hp;
		public int max_mp;
		public int hate_unit_id;
		/// <summary>
		/// Defaults to position 1 until set.
		/// </summary>
		public int pos = 1;

		/// <summary>
		/// Appends graphic unchanged to the small icon folder, unlike the catalog entry, which
		/// strips the extension from its thumbnail path.
		/// </summary>
		public string icon_path
		{
			get	{
				return Jalriren.Core.AssetBundle.AssetBundlePaths.monster_small_icon_path + graphic;
			}
		}
	}
}
