using System.Collections.Generic;

namespace Jalriren.VO
{
	/// <summary>
	/// What the summon top screen shows: held friend points and gold tickets, the banners, and
	/// whether the select summon is open.
	/// </summary>
	public class SummonIntroductionVO
	{
		public int friend_gacha_num;
		public int gold_ticket_num;
		public List<IntroduceImageVO> introductionImageVOs = new List<IntroduceImageVO>();
		public bool is_select_summon;
	}
}
