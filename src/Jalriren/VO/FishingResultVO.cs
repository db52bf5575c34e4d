/*
 * Holds one fishing attempt's outcome: a possible battle, experience, points and the caught item.
 */
using Jalriren.VO;

namespace Jalriren.VO {
	public class FishingResultVO
	{
		public bool battle_encount;
		public int unit_exp;
		public int point;
		public ItemVO itemVO;
	}
}
