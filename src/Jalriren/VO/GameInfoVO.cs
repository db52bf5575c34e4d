using System.Collections.Generic;

using Jalriren.VO;
using Jalriren.Core;
using UnityEngine;

namespace Jalriren.VO
{
	public class GameInfoVO
	{
		public const int ACTION_DEFAULT = 0;     //wait
		public const int ACTION_SIT_ON = 1;      //脚元に座る
		public const int ACTION_SIT_TOWARD = 2;  //クライアント方向に座る
		public const int ACTION_ATTACK = 3;      //攻撃

		/// <summary>
		/// 1回回復が発生する秒数
		/// </summary>
		public const float RECOVER_AP_SEC = 60.0f;

		/// <summary>
		/// 物理
		/// </summary>
		public const int ATTRIBUTE_KIND_0 = 0;
		/// <summary>
		/// 火
		/// </summary>
		public const int ATTRIBUTE_KIND_1 = 1;
		/// <summary>
		/// 水
		/// </summary>
		public const int ATTRIBUTE_KIND_2 = 2;
		/// <summary>
		/// 風
		/// </summary>
		public const int ATTRIBUTE_KIND_3 = 3;
		/// <summary>
		/// 聖
		/// </summary>
		public const int ATTRIBUTE_KIND_10 = 10;
		/// <summary>
		/// 氷
		/// </summary>
		public const int ATTRIBUTE_KIND_11 = 11;
		/// <summary>
		/// 地
		/// </summary>
		public const int ATTRIBUTE_KIND_12 = 12;
		/// <summary>
		/// 雷
		/// </summary>
		public const int ATTRIBUTE_KIND_20 = 20;
		/// <summary>
		/// 闇
		/// </summary>
		public const int ATTRIBUTE_KIND_21 = 21;

		//アイテムの装備部位定義、とりあえず使用しているところのみ
		/// <summary>
		/// 武器
		/// </summary>
		public const int ITEM_EQUIP_TYPE_WEAPON = 1;
		/// <summary>
		/// 盾
		/// </summary>
		public const int ITEM_EQUIP_TYPE_SHIELD = 2;
		/// <summary>
		/// 鎧
		/// </summary>
		public const int ITEM_EQUIP_TYPE_ARMOR = 3;
		/// <summary>
		/// 腕
		/// </summary>
		public const int ITEM_EQUIP_TYPE_ARM = 4;
		/// <summary>
		/// 足
		/// </summary>
		public const int ITEM_EQUIP_TYPE_LOWER_PART = 5;
		/// <summary>
		/// アクセサリ
		/// </summary>
		public const int ITEM_EQUIP_TYPE_ACCESSORY = 6;
		/// <summary>
		/// アイテム
		/// </summary>
		public const int ITEM_EQUIP_TYPE_ITEM = 7;

		/// <summary>
		/// 不明
		/// </summary>
		public const int TARGET_KIND_INVALID = 0;
		/// <summary>
		/// 味方１体の指定
		/// </summary>
		public const int TARGET_KIND_ALLY_ONE = 1;
		/// <summary>
		/// 味方前衛or後衛の指定
		/// </summary>
		public const int TARGET_KIND_ALLY_PARTY = 2;
		/// <summary>
		/// 味方全体の指定
		/// </summary>
		public const int TARGET_KIND_ALLY_ALL = 3;
		/// <summary>
		/// 自分に対して
		/// </summary>
		public const int TARGET_KIND_ALLY_SELF = 4;
		/// <summary>
		/// 戦闘不能中の味方への指定
		/// </summary>
		public const int TARGET_KIND_ALLY_DEAD = 6;

		/// <summary>
		/// 敵１体の指定
		/// </summary>
		public const int TARGET_KIND_ENEMY_ONE = 10;
		/// <summary>
		/// 敵全体の指定
		/// </summary>
		public const int TARGET_KIND_ENEMY_ALL = 11;

		/// <summary>
		/// 出撃待機
		/// </summary>
		public const int PARY_STATUS_WAIT = -1;
		/// <summary>
		/// 出撃状態
		/// </summary>
		public const int PARY_STATUS_SORTIE = 0;
		/// <summary>
		/// 全滅
		/// </summary>
		public const int PARY_STATUS_WIPED = -2;

		public bool battle_sp;// HDペラ対応
		public bool battle_restart;//リスタートボタンの有無

		/// <summary>
		/// クエスト受任最大数
		/// </summary>
		public int max_current_quest_count;

		/// <summary>
		/// 市場の出品数の最大値
		/// </summary>
		public int exhibit_market_max_count;

		/// <summary>
		/// 市場の出品品出品額
		/// </summary>
		public int exhibit_market_limit_price;

		/// <summary>
		/// 市場の手数料
		/// </summary>
		public double exhibit_market_charge;

		/// <summary>
		/// 出品数の最大値
		/// </summary>
		public int max_exhibit_count;

		/// <summary>
		/// 商会の場合、高レアリティの場合、低レアリティの場合などの出品額上限値
		/// </summary>
		public int exhibit_limit_price;

		/// <summary>
		/// 鬼火の庭園管理可能数
		/// </summary>
		public int max_garden_shikihime_count;

		/// <summary>
		/// 重要アイテムの所持限界数
		/// </summary>
		public int limit_important_item_count;

		/// <summary>
		/// 人材の所持最大数
		/// </summary>
		public int unit_max_num;

		/// <summary>
		/// 所持金最大値
		/// </summary>
		public int limit_money;

		/// <summary>
		/// 組合が有効かどうか
		/// </summary>
		public bool guild_function_enable;

		/// <summary>
		/// 組合の記章マスタ配列
		/// </summary>
		public object guild_symbols;

		/// <summary>
		/// 組合の施設マスタ配列
		/// </summary>
		public object guild_bases;

		/// <summary>
		/// 組合の施策マスタ配列
		/// </summary>
		public object guild_policies;

		/// <summary>
		/// 出品できるようになるのに必要なシナリオコード
		/// </summary>
		public int exhibit_require_scenario_code;

		/// <summary>
		/// 鑑定やり直しアイテムのコード
		/// </summary>
		public int retry_appraisement_item_code;

		/// <summary>
		/// 分解チャージポイント
		/// </summary>
		public int disenchant_charge_point;

		/// <summary>
		/// 顔フラグ復活アイテムのコード
		/// </summary>
		public int increase_unit_max_num_item_code;

		/// <summary>
		/// 顔フラグ増加アイテムのコード
		/// </summary>
		public int increase_unit_max_num_by_item;

		/// <summary>
		/// 顔フラグ増加アイテムのコード
		/// </summary>
		public int increase_unit_max_num_shop_code;

		/// <summary>
		/// フレンド最大数増加アイテムのコード
		/// </summary>
		public int increase_friend_max_num_item_code;

		/// <summary>
		/// フレンド最大数を増やす個数
		/// </summary>
		public int increase_friend_max_num_by_item;

		/// <summary>
		/// フレンド最大数を増やすショップコード
		/// </summary>
		public int increase_friend_max_num_shop_code;

		/// <summary>
		/// バッグの上限値を増加させるアイテムコード
		/// </summary>
		public int increase_bag_limit_quantity_item_code;

		/// <summary>
		/// 錬成可能な装備のリスト
		/// </summary>
		public List<int> production_equipment_codes;

		/// <summary>
		/// 英雄の魔法リスト
		/// </summary>
		public List<AbilityNameMasterVO> magic_names;
		
		/// <summary>
		/// 英雄の技リスト
		/// </summary>
		public List<AbilityNameMasterVO> skill_names;

		/// <summary>
		/// 特性名称リスト
		/// </summary>
		public List<AbilityNameMasterVO> passive_ability_names;

		/// <summary>
		/// 戦闘エフェクトも情報
		/// </summary>
		public Dictionary<string , BattleEffectVO> battle_effect_vos;

		/// <summary>
		/// 英雄のアクティブスキルの設定情報
		/// </summary>
		public Dictionary<int , ActiveAbilityMasterVO> active_abilities;

		/// <summary>
		/// 改名スキルを使用した場合の値
		/// </summary>
		public int change_name_power;

		/// <summary>
		/// ソロダンジョンの連戦値
		/// </summary>
		public int solo_continue_power;

		/// <summary>
		/// 特性リセット石コード
		/// </summary>
		public int passive_reset_item_code;

		/// <summary>
		/// 特性リセット石名
		/// </summary>
		public string passive_reset_item_name;

		/// <summary>
		/// プレイチケットつくれ(で使用するチケットシリーズのコード）
		/// </summary>
		public int silver_ticket_code;

		/// <summary>
		/// たから(で使用するチケットシリーズのコード）
		/// </summary>
		public int gold_ticket_code;

		/// <summary>
		/// 虹たから
		/// </summary>
		public int rainbow_piece_code;

		/// <summary>
		/// 桃の剣先(で使用するチケットシリーズのコード）
		/// </summary>
		public int peach_pattern_code;

		/// <summary>
		/// 切断免許
		/// </summary>
		public int license_cut_code;

		/// <summary>
		/// 刺斬免許（刺突）だったけど刺斬になった
		/// </summary>
		public int license_pierce_code;

		/// <summary>
		/// 叩撃免許
		/// </summary>
		public int license_crush_code;

		/// <summary>
		/// 射撃免許（遠距離命中取得用）
		/// </summary>
		public int license_shoot_code;

		/// <summary>
		/// 呪詛免許（遠距離命中取得用）
		/// </summary>
		public int license_magic_code;

		/// <summary>
		/// 精霊免許（遠距離命中取得用）
		/// </summary>
		public int license_heal_code;

		/// <summary>
		/// 剣魂（武器種別）
		/// </summary>
		public int sword_soul_item_code;

		/// <summary>
		/// 槍魂（武器種別）
		/// </summary>
		public int spear_soul_item_code;

		/// <summary>
		/// 斧魂（武器種別）
		/// </summary>
		public int axe_soul_item_code;

		/// <summary>
		/// 弓魂（武器種別）
		/// </summary>
		public int bow_soul_item_code;

		/// <summary>
		/// 呪魂（武器種別）
		/// </summary>
		public int magic_soul_item_code;

		/// <summary>
		/// 祈魂（武器種別）
		/// </summary>
		public int heal_soul_item_code;

		/// <summary>
		/// 万能魂（武器種別）
		/// </summary>
		public int almighty_soul_item_code;

		/// <summary>
		/// 魂アイテム
		/// </summary>
		public Dictionary<int, ItemVO> soulItemMasters;

		/// <summary>
		/// 錬成(ゴールドガチャ)に必要なカルマ値
		/// </summary>
		public int require_gold_gacha_charge_point;

		/// <summary>
		/// 結成(連続ゴールドガチャ)に必要なカルマ値
		/// </summary>
		public int require_chain_gold_gacha_charge_point;

		/// <summary>
		/// 結成(連続ゴールドガチャ)で実行回数
		/// </summary>
		public int chain_gold_gacha_exec_count;

		/// <summary>
		/// 結成(ゴールドガチャ)で得られる虹の獣脚
		/// </summary>
		public int gold_gacha_get_rainbow_piece_count;

		/// <summary>
		/// 召喚(虹ガチャ)に必要な虹の獣脚
		/// </summary>
		public int require_rainbow_gacha_rainbow_piece_count;

		/// <summary>
		/// 召喚（虹ガチャ）で(もしアリエッタが英雄になっていなかったら使われる必要な虹の獣脚)
		/// </summary>
		public int require_rainbow_gacha_plus_rainbow_piece_count;

		/// <summary>
		/// 英雄の結成に必要な桃の剣先
		/// </summary>
		public int require_special_gacha_peach_count;

		/// <summary>
		/// お金が生産できる鬼火の庭園施設コード
		/// </summary>
		public int money_produceable_facility_code;

		/// <summary>
		/// 魂が生産できる鬼火の庭園施設コード
		/// </summary>
		public int soul_produceable_facility_code;

		/// <summary>
		/// 武器が生産できる鬼火の庭園施設コード
		/// </summary>
		public int weapon_material_produceable_facility_code;

		/// <summary>
		/// 防具が生産できる鬼火の庭園施設コード
		/// </summary>
		public int armor_material_produceable_facility_code;

		/// <summary>
		/// 結願成就の書が生産できる鬼火の庭園施設コード
		/// </summary>
		public int katagami_produceable_facility_code;

		/// <summary>
		/// matching polltime
		/// </summary>
		public int matching_poll_interval;

		/// <summary>
		/// すごろくで切り上げるときのAP消費値
		/// </summary>
		public int use_ap_for_travel_finish;

		/// <summary>
		/// すごろくで行動終了にかかる秒数
		/// </summary>
		public int travel_sec;

		/// <summary>
		/// max
		/// </summary>
		public int max_group_chat_member_count;
		public int max_blocks;
		/// <summary>
		/// Starts at 99 until the server data sets another value.
		/// </summary>
		public int level_cap = 99;

		/// <summary>
		/// Numerals for 0 to 20 indexed by value; any number above 20 goes past the end of the
		/// array.
		/// </summary>
		public static string[] kanji_text = {
			"零" , "壱" , "弐" , "参" , "肆" , "伍" , "陸" , "漆" , "捌" , "玖" , "拾", "拾壱", "拾弐", "拾参", "拾肆", "拾伍", "拾陸", "拾漆", "拾捌", "拾玖" , "弐拾"
		};
	}
}
