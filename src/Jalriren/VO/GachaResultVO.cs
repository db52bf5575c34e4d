/*
 * Holds one gacha draw's result: its result type, the items or units received, and stories keyed
 * by unit id.
 */
using System.Collections.Generic;
using Jalriren.VO;


namespace Jalriren.VO
{
	public class GachaResultVO
	{
		public const int GACHA_RESULT_TYPE_NOT_RECEIVED = 0;      //未取得
		public const int GACHA_RESULT_TYPE_RECEIVE_UNIT = 1;      //人材取得済み
		public const int GACHA_RESULT_TYPE_RECEIVE_ITEM = 2;      //アイテム取得済み
		public int id;
		public int kind;
		public int result_type;
		public List<GachaResultItemVO> gachaResultItemVOList = new List<GachaResultItemVO>();
		public List<UnitVO> receiveUnitVOList = new List<UnitVO>();
		public int receive_item_count;
		
		/// <summary>
		/// key : unit_id で設定されているマップ
		/// </summary>
		public Dictionary<int , StoryVO> unitStories = new Dictionary<int , StoryVO>();
		/// <summary>
		/// Stored as an int, not a bool, unlike the other new flags in these value objects.
		/// </summary>
		public int is_summon_new;
	}
}
