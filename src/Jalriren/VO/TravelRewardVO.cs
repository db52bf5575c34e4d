using System.Collections.Generic;

namespace Jalriren.VO
{
	/// <summary>
	/// What a unit brings back from a journey.
	/// </summary>
	public class TravelRewardVO
	{
		public int money;
		public int exp;
		public List<ItemVO> itemVOs = new List<ItemVO>();
	}
}
