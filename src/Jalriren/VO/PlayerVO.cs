/*
 * Holds one player's state: identity, chat channels, currencies, AP, rank, legion membership,
 * scenario progress and tutorial steps. Three derived checks combine these fields. Membership
 * needs both the in-legion flag and the member status, raid access depends on
 * current_scenario_code, and the tutorial flag compares client_tutorial_step with
 * TutorialManager.END_STEP. The collections start empty rather than null.
 */
using System.Collections.Generic;
using LitJson;

namespace Jalriren.VO
{
	public class PlayerVO
	{
		public	const	int	STATUS_PROLOGUE		= 1;	// オープニング中
		public	const	int	STATUS_HOME			= 2;	// 町にいる
		public	const	int	STATUS_FIELD		= 4;	// フィールドにいる

		public	const	int	OS_TYPE_EDITOR		= 0;	// 開発環境
		public	const	int	OS_TYPE_IOS			= 1;	// iOS
		public	const	int	OS_TYPE_ANDROID		= 2;	// Android

		public	const	int	LEGION_STATUS_NONE			= 0;	// 無所属
		public	const	int	LEGION_STATUS_APPLICATION	= 1;	// 申請中
		public	const	int	LEGION_STATUS_MEMBER		= 2;	// 在籍中

        private const int SCENARIO_CODE_BEGINNER_END = 7;   // 初心者用チュートリアル終了後

		public	int		id;
		public	string	player_ch;
		public  string  player_battle_ch;
		public  string  player_private_chat_ch;
		public	bool	is_self;
		public	string	name;
		public	string	invite_code;
		public	int		display_id;
		public	bool	at_home;
		public	bool	at_town;
		public	string	chip_path;

		// ------

		public  List<CurrencyVO>  currencyVOs = new List<CurrencyVO>();

		public  EmotionVO emotionVO          = new EmotionVO();

		public	int		unit_id;
		public	bool	mail_unread;
		public	int		ap;
		public	int		max_ap;
		public	int		ap_next_recover_sec;
		public	int		friend_gacha_point;
		public	string	last_login;
		public	int		job_level_total;
		public	int		money;
		public	int		point;
		public	int		rank;
		public	int		rank_exp;
		public	int		current_rank_exp;
		public	int		next_rank_up_exp;
		public	int		friend_max_num;
        public  int     unit_max_num;
        public  int     passive_point;
		public	int		current_quest_count;
		public	int		status;
		public	bool	has_unread_mail;
		public	bool	in_legion;
		public	int		legion_status;
		public	bool	legion_leader;
		public	bool	trading;
		public	int		current_scenario_code;
		public	string	current_scenario_title;
		public	bool	battling;
		public	int		battle_id;
		private int _tutorial_step;
		private int _client_tutorial_step;

		public	bool	soloBattleTutorialComplete;

		public Dictionary<string, string> joined_group_chat_info = new Dictionary<string, string>();

        public List<string> open_area_codes = new List<string>();

		public bool legion_member()
		{
			// Both conditions must hold; in_legion with a pending application (status 1) gives
			// false.
			return in_legion && legion_status == LEGION_STATUS_MEMBER;
            
        }

        /**
         * レイド解放条件満たしているかチェックする
         */
        public bool IsEnableRaid()
        {
            // E.g. a scenario code of 7 or more enables raids, and 6 does not.
            return current_scenario_code >= SCENARIO_CODE_BEGINNER_END;
		}

        public int tutorial_step
        {
            get;
            set;
        }

        public int client_tutorial_step
        {
            get;
            set;
        }

        public bool is_tutorial
        {
            // A step below TutorialManager.END_STEP means the tutorial is still running; the
            // default step of 0 counts as in the tutorial whenever END_STEP is positive.
            get { return client_tutorial_step < Core.TutorialManager.END_STEP; }
        }
	}
}
