/*
 * Records one garden production result: a kind (item, money or soul), an amount and an item
 * reference.
 */
namespace Jalriren.VO {
	public class GardenProductionResultVO {
		public static int KIND_ITEM = 1;
		public static int KIND_MONEY = 2;
		public static int KIND_SOUL = 3;

		public int kind;
		public int num;

		public ItemVO itemVO;
	}
}
