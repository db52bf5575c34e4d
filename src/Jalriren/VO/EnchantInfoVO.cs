namespace Jalriren.VO
{
	/// <summary>
	/// One enchantment on an equipment: what it does and its rate in percent.
	/// </summary>
	public class EnchantInfoVO
	{
		public string description;
		public double ratio;	// 効果量(%)
	}
}
