/*
 * Pairs a raid participant's PlayerVO with that player's party units, whose list starts empty.
 */
using System.Collections.Generic;
using LitJson;

namespace Jalriren.VO
{
	public class RaidPlayerVO
	{
		public PlayerVO playerVO;
		public List<UnitVO> partyUnitVOs = new List<UnitVO>();
	}
}
