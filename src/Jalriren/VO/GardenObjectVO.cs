/*
 * Describes one placed garden object: its item, position and facing, and production state with
 * remaining seconds and stack counts.
 */
namespace Jalriren.VO {
	public class GardenObjectVO
	{
		public int id;
		public string name;
		public int item_code;
		public int collision;
		public string icon_path;
		public string image_path;
		public int action_for_garden_object;
		public int pos_x;
		public int pos_y;
		public bool reverse;
		public bool produceable;
		public bool active;
		public int left_sec;
		public int produce_min;
		public int stack_count;
		public int max_stack;
	}
}
