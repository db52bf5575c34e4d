/*
 * Pairs an item won from a gacha draw with its new flag.
 */
using Jalriren.VO;

namespace Jalriren.VO
{
	public class GachaResultItemVO
	{
		public ItemVO itemVO;
		
		/// <summary>
		/// 新規フラグ
		/// </summary>
		public bool is_new;
	}
}
