/*
 * Plain data for one region: id, code, name, quest count, availability flags, and an end time
 * stored as a string.
 */
namespace Jalriren.VO
{
	public class RegionVO
	{
		public int	id;
		public int	code;
		public string	name;
		public int	quest_count;
        public bool	weeky_area_enable;
        public bool solo_battle_flg;    // 協力クエスト可能
        public bool is_complete;        // 達成済み
		public bool is_new;
		public string end_at;           // 終了日時
	}
}
