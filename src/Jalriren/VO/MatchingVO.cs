/*
 * Models one matching room: its status, countdown, enemy, owner, member lists and reward, along
 * with display labels and colors derived from these fields. status is a ReactiveProperty, and
 * InitReactiveProperty builds the ready, inBattle and reserveJoined flags from it. status must
 * therefore be assigned before that call, and chat_messages and isJoinRoomSceneLoaded stay null
 * until the call runs. Each assignment to left_sec also records the timer value of that moment,
 * and joinEnable weighs the countdown and member_count against matching_player_max.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UniRx;

namespace Jalriren.VO
{
public class MatchingVO {
    public enum ErrorReason : int {
		none            = 0,
        member_full     = 1,    // 定員オーバー
        battle_started  = 2,    // バトル開始を検知
        no_room         = 3,    // ルームが見つからない
        owner_timeout   = 4,    // オーナー操作のタイムアウト
        kicked          = 5,    // キックされた
	}
    public const int STATUS_MATCHING = 1; // 予約受付中
    public const int STATUS_READY = 2; // 募集締切済
    public const int STATUS_IN_BATTLE = 3; // 戦闘中
    public const int STATUS_AFTER_BATTLE = 4; // 戦闘終了
    public const int STATUS_QUITED = 5; // 解散
    public const int STATUS_KICKED = 6; // キックされた
    public const int STATUS_AFTER_EXPIRED = 10; // 戦闘終了後タイムアウト
    /// <summary>
    /// ABORTED has the same value as STATUS_QUITED (5), so casting between this enum and the int
    /// status codes lines up.
    /// </summary>
    public enum Status { ABORTED = STATUS_QUITED } // 解散 (RecruitRoomSceneController)

    public const int RESERVE_STATUS_RESERVING = 1; // 予約中
    public const int RESERVE_STATUS_READY     = 2; // 参加可能
    public const int RESERVE_STATUS_JOINED    = 3; // 参加済
    public const int RESERVE_STATUS_NO_RES    = 4; // 未予約

    public const int LAMP_ABLE_TO_JOIN = 1;
    public const int LAMP_MIN_REQUIRE = 2;
    public const int LAMP_JOINED = 3;
    public const int LAMP_READY_TO_ARRIVE = 4;

    public const int DROP_TYPE_OWNER = 0;
    public const int DROP_TYPE_MEMBER = 1;

    public int id;
    public ReactiveProperty<int> status;
    public int area_code;
    EnemyPopVO          _enemyPopVO;
    public EnemyUnitVO  enemyUnitVO;

	public CurrencyVO rewardCurrencyVO;

    public int owner_id;
    public string owner_name;
	public int owner_rank;
    public List<UnitVO> ownerUnitLists;

    public int required_ap;
    public bool reserve_entry_flg;
    public int matching_player_max;
    public int matching_player_min;
    public int have_require_item_num;
    public bool matching_exist;
    public string reserve_player_scale;
	public int other_recruit_num;
    public bool is_rank_bonus;

    /// <summary>
    /// Both tables are keyed by the reserve_player_scale strings "small", "middle" and "large",
    /// with the colors stored as integer hex values.
    /// </summary>
    public readonly Dictionary<string, string> RESERVE_SCALE_LABELS    = new Dictionary<string, string> {{"small", "少ない"}, {"middle", "普通"}, {"large", "多い"}};
    public readonly Dictionary<string, int>    RESERVE_SCALE_COLORS    = new Dictionary<string, int>    {{"small", 0xffffff}, {"middle", 0xffff00}, {"large", 0xff0000}};

    public ReactiveCollection<PlayerVO> players;
    public ReactiveCollection<RaidPlayerVO> raidPlayers;
    public ReactiveCollection<string> chat_messages { get; private set; }

    int _left_sec;
    int _leftSecUpdatedAt;

    public int left_sec {
        get { return _left_sec; }
        // Every assignment also stores Util.Utils.GetTimer(), so leftSecUpdatedAt always gives the
        // moment left_sec was last set.
        set {
            _left_sec = value;
            _leftSecUpdatedAt = Util.Utils.GetTimer();
        }
    }
    public int leftSecUpdatedAt {
        get { return _leftSecUpdatedAt; }
    }

    public EnemyPopVO enemyPopVO {
        get {
            return _enemyPopVO;
        }
        set {
        	_enemyPopVO = value;
        }
    }

    /// <summary>
    /// Builds a new EnemyPopVO on each call and replaces any earlier one. enemy_pop_code must be
    /// present in the JSON; row and column are copied only when their keys exist, and otherwise
    /// keep EnemyPopVO's defaults.
    /// </summary>
    public void setEnemyPopVO(JsonData json) {
		_enemyPopVO = new EnemyPopVO();
        _enemyPopVO.code = (int)json["enemy_pop_code"];
        if(json.Keys.Contains("row")) {    //エリアマップ上バトルの場合に存在する
            _enemyPopVO.row = (int)json["row"];
        }
        if(json.Keys.Contains("column")) {
            _enemyPopVO.column = (int)json["column"];
        }
    }

    public String joiningMember {
        // Formats the count as "current/max"; e.g. member_count 3 and matching_player_max 5 give
        // "3/5".
        get {return member_count.ToString() + "/" + matching_player_max.ToString();}
    }

    public ReactiveProperty<bool> ready { get; set; }
    public ReactiveProperty<bool> inBattle { get; set; }
    public ReactiveProperty<bool> reserveJoined { get; set; }

    /// <summary>
    /// Each derived property maps status through Select and keeps following later status changes,
    /// so status must be non-null here; calling this again replaces the derived properties and the
    /// chat collection with new instances.
    /// </summary>
    public void InitReactiveProperty() {
        ready = status.Select(n => n == STATUS_READY).ToReactiveProperty();
        inBattle = status.Select(n => n == STATUS_IN_BATTLE).ToReactiveProperty();
        reserveJoined = status.Select(n => n == STATUS_IN_BATTLE).ToReactiveProperty();
        chat_messages = new ReactiveCollection<string>();
        isJoinRoomSceneLoaded = new ReactiveProperty<bool>();
    }

    /// <summary>
    /// The dictionary indexers throw when reserve_player_scale is null or is not one of the three
    /// keys.
    /// </summary>
    public string reservePlayerScaleLabel { get { return RESERVE_SCALE_LABELS[reserve_player_scale]; } }
    public int reservePlayerScaleColor    { get { return RESERVE_SCALE_COLORS[reserve_player_scale]; } }

    public string matchingExitLabel() { return matching_exist ? "有" : "無"; }
    public int matchingExitColor      { get { return matching_exist ? 0xf1ca00 : 0xffffff; } } 

    public bool        joinEnable     { // 募集締切前かつ定員に達していない
        get {
            // Joining needs both time left and a free slot; e.g. left_sec 30 with 5 of 5 members
            // gives false, and left_sec 0 gives false whatever the count.
            if ((left_sec > 0) && (member_count < matching_player_max)) {
                return true;
            } else {
                return false;
            }
        }
    }
    public ReactiveProperty<bool> isJoinRoomSceneLoaded;
    public int                  member_count;   // 無くしたいけど色んなところから参照されている。現在の人数。
}
}
