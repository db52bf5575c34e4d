namespace Jalriren.VO
{
	/// <summary>
	/// The player's paid and free points, shown on the purchase information screen.
	/// </summary>
	public class BuyInformationVO
	{
		public int charge_point;	// 有償ポイント
		public int free_point;		// 無償ポイント
	}
}
