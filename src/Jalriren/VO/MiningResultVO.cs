/*
 * Describes one mining outcome; reward_item_kind holds one of the REWARD_ITEM_KIND values,
 * alongside item, money and soul fields and lost and treasure flags.
 */
using LitJson;

namespace Jalriren.VO
{
	public class MiningResultVO
	{
		public const int REWARD_ITEM_KIND_ITEM = 1;
		public const int REWARD_ITEM_KIND_MONEY = 2;
		public const int REWARD_ITEM_KIND_SOUL = 3;

		public	int		reward_item_kind;
		public	bool	lost;
        public  bool    tresure_flg;
		public	int		soul;
		public	int		money;
		public  ItemVO	itemVO;
	}
}
