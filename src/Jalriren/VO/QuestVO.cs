/*
 * Holds one quest as sent from the server: type, owning NPC, status, weekday, texts, requirements
 * and rewards. status takes one of the STATUS values, from -1 for not yet accepted up to 3 for
 * completed. The derived members only read fields and never change them.
 */
using LitJson;

namespace Jalriren.VO
{
	public class QuestVO
	{
        public const int QUEST_TYPE_ITEM                = 1; // 素材アイテム集め
        public const int QUEST_TYPE_BATTLE              = 2; // 指名手配犯倒す
        public const int QUEST_TYPE_BATTLE_ANYONE       = 3; // 名前限定なしの手配倒す
        public const int QUEST_TYPE_AREA_CLEAR          = 4; // 指定エリア制覇
        public const int QUEST_TYPE_INSTANTLY           = 5; // クエスト即達成

        public const int QUEST_WDAY_TYPE_SUNDAY         = 0; // 日曜日
        public const int QUEST_WDAY_TYPE_MONDAY         = 1; // 月曜日
        public const int QUEST_WDAY_TYPE_TUESDAY        = 2; // 火曜日
        public const int QUEST_WDAY_TYPE_WEDNESDAY      = 3; // 水曜日
        public const int QUEST_WDAY_TYPE_THURSDAY       = 4; // 木曜日
        public const int QUEST_WDAY_TYPE_FRIDAY         = 5; // 金曜日
        public const int QUEST_WDAY_TYPE_SATURDAY       = 6; // 土曜日

        public  const   int NPC_CODE_ZEPPIN         = 102;      // クエスト掲示板のNPCコード
        public  const   int NPC_CODE_QUEST_NORMAL   = 101;      // 依頼人の通常クエスト受注用のNPCコード。
        public  const   int NPC_CODE_RELEASE_LEVEL_CAP_QUEST = 901; // レベルキャップ解放クエスト
        public	const	int	NPC_CODE_ALL			= 10;	    // イベント地点用

        public  const   int STATUS_UNODERED         = -1;   // 未受注
        public	const	int	STATUS_UNACHIEVE		= 1;	// 未達成（受注中）
        public  const   int STATUS_ACHIEVE          = 2;    // 達成済
        public	const	int	STATUS_COMPLETED		= 3;	// 完了済

	    /// <summary>
	    /// Index 0 is Sunday, so each QUEST_WDAY_TYPE value from 0 to 6 can index this array
	    /// directly.
	    /// </summary>
	    public	readonly	string[] QUEST_WDAY_LABEL      = { "日", "月", "火", "水", "木", "金", "土" };


	    public	int		id;
	    public	int		code;
        public  int     npc_code;
	    public	int		quest_type;
		public	int		status;
		public	int		sort_order;
		public	bool	scenario_flg;
		public	bool	consecutive_flg;
		public	int		wday_type;
        public  bool    daily_flg;
	    public	bool	report_anybody;
	    public	string	title;
	    public	string	thumb_path;
	    public	string	giver_name;
	    public	string	content;
	    public	string	reporter_info;
	    public	string	clear_condition;
	    public  string  destination;
	    public	int		difficulty;
		public	bool	satisfy_job_request;
		public	string	require_condition;
		public	int		request_job_code;
		public	int		request_job_level;
		public	int		require_item_num;
		public	string	require_item_icon_path;
        public  int     require_item_rarity;
        public	bool	is_require_equipment;
		public	int		until_next_accept_sec;
		public	int		clear_count;
		public	int		progress_count;
		public	int		completion_count;
        public  string  completion_target_names;
        public  string  completion_target_counts;
		public	int		reward_power;
		public	string	reward_item_name;
		public	string	reward_item_icon_path;
		public	int		reward_item_count;
        public  int     reward_money;
        public  int     reward_item_rarity;
		public	bool	is_reward_equipment;
		public	int		reward_soul_code;
		public	int		reward_soul_num;
		public	int		reward_exp;
		public	int		reward_passive_point;
		public	string	reward_avatar_name;
		public	string	reward_avatar_face_icon_image_path;
		public	bool	is_auto_accept;
		/// <summary>
		/// Lists every quest type except QUEST_TYPE_AREA_CLEAR.
		/// </summary>
		public	int[]	QUEST_TYPE_DERAY_ARRAY	= { QUEST_TYPE_ITEM, QUEST_TYPE_BATTLE, QUEST_TYPE_BATTLE_ANYONE, QUEST_TYPE_INSTANTLY};

		public string wday_type_label
		{
			// A wday_type outside 0 to 6 throws IndexOutOfRangeException; e.g. 3 gives the
			// Wednesday label.
			get {return QUEST_WDAY_LABEL[wday_type];}
		}

	    public bool achived {
	        get {
	            // Only STATUS_ACHIEVE (2) counts here, so a completed quest (3) gives false.
	            return status == QuestVO.STATUS_ACHIEVE;
	        }
	    }

		public bool cancellable_when_achieved()
		{
			// Only QUEST_TYPE_ITEM returns true; every other type falls through to false.
			switch (quest_type) {
				case QUEST_TYPE_ITEM:
					return true;
				default:
					break;
			}
			return false;
		}
	}
}
