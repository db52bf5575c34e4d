/*
 * Pairs one item with the list of enchant entries attached to it.
 */
using System.Collections.Generic;

using Jalriren.VO;

namespace Jalriren.VO {
	public class EnchantVO
	{
		public ItemVO itemVO;
		public List<EnchantInfoVO> enchant_infoVO = new List<EnchantInfoVO>();
	}
}
