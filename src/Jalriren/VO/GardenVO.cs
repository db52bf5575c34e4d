/*
 * Holds garden capacity and current counts for produceable and non-produceable objects; each
 * puttable flag is true only while the count is below its maximum, so 5 of 5 gives false.
 */
namespace Jalriren.VO {
	public class GardenVO {
		public int max_garden_object_produceable_count;
		public int max_garden_object_non_produceable_count;

		public int produceable_object_count;
		public int non_produceable_object_count;

		public bool produceable_puttable {
			get {
				return produceable_object_count < max_garden_object_produceable_count;
			}
		}

		public bool non_produceable_puttable {
			get {
				return non_produceable_object_count < max_garden_object_non_produceable_count;
			}
		}
	}
}
