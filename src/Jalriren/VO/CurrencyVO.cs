namespace Jalriren.VO
{
	/// <summary>
	/// A held amount of one currency (PlayerVO.currencyVOs) or a reward in one (MatchingVO.rewardCurrencyVO).
	/// </summary>
	public class CurrencyVO
	{
		public int code;
		public int num;
	}
}
