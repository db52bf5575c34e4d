/*
 * Holds one enemy catalog entry and builds asset bundle paths from its thumbnail file name,
 * choosing boss or regular chip folders by size.
 */
using System.IO;

using Jalriren.VO;
using Jalriren.Core.AssetBundle;

namespace Jalriren.VO {
	public class EnemyCatalogVO
	{
		public int id;
		public int code;
		public string name;
		public string thumb_path;
		public int term;
		public int total;
		public string require_count;
		public string reward_soul_code;
		public string reward_soul_num;
		public bool rewardable;
		public bool completed;

		public string description;
		public string size;

		/// <summary>
		/// True only when require_count is exactly the string "?"; any other value, including null,
		/// gives false.
		/// </summary>
		public bool unknown
		{
			get	{
				if (require_count == "?") {
					return true;
				} else {
					return false;
				}
			}
		}

		public string monster_small_icon_path
		{
			get	{
				return AssetBundlePaths.monster_small_icon_path + Path.GetFileNameWithoutExtension(thumb_path);
			}
		}

		/// <summary>
		/// Size "l" picks the boss chip folder; every other size, null included, uses the enemy
		/// chip folder.
		/// </summary>
		public string monster_chip_path
		{
			get	{
				if (size == "l") {
					return AssetBundlePaths.boss_chip_path + Path.GetFileNameWithoutExtension(thumb_path);
				} else {
					return AssetBundlePaths.enemy_chip_path + Path.GetFileNameWithoutExtension(thumb_path);
				}
			}
		}
	}
}
