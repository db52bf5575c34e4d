/*
 * Models an inventory item from game data and derives display and behaviour facts from its integer
 * codes. The item_type, tab_type, exp_type, exp_attr and doping_type fields hold codes defined as
 * constants at the top of ItemVO. Properties switch on those codes to produce a type label,
 * usability flags and list-exclusion rules, and the static comparers sort items by name, so value
 * or type. ItemVOExtension maps the same codes to a parameter label, to the matching current stat
 * of a UnitVO, and to an active ability master looked up in shared game data on Core.App.core.
 */
using System;
using UnityEngine;

namespace Jalriren.VO {
	/// <summary>
	/// Mutable item record; copyFrom overwrites most fields from another instance, and the
	/// properties below are recomputed on each read, so they follow the current codes.
	/// </summary>
	public class ItemVO {
		/// <summary>
		/// Values for item_type; the numbers are not contiguous, so any switch on item_type must
		/// list codes explicitly, and codes with no case fall through to the defaults in
		/// item_type_label, usable and usable_to_unit.
		/// </summary>
		public const int ITEM_TYPE_HEAL_HP = 1;			// HP回復
		public const int ITEM_TYPE_HEAL_MP = 2;			// MP回復
		public const int ITEM_TYPE_ENCOUNT = 3;			// エンカウント用
		public const int ITEM_TYPE_ENCOUNT_RATIO = 4;	// エンカウント倍率を増加
		public const int ITEM_TYPE_NAMED_ENCOUNT = 5;	// 名前付きエンカウント用
		public const int ITEM_TYPE_RESURRECTION = 11;	// 蘇生
		public const int ITEM_TYPE_JUMP = 12;			// 術の型紙から生成したなにか
		public const int ITEM_TYPE_ANTIDOTE = 13;		// 解毒
		public const int ITEM_TYPE_ANTI_STINK = 16;		// 消臭
		public const int ITEM_TYPE_EXP_UP = 20;			// 経験値増加
		public const int ITEM_TYPE_PROFICIENT_EXP_UP = 21;			// 熟練度増加
		public const int ITEM_TYPE_SHORTEN_LEAVE_HOME = 22;			// 長期放浪終了まで30分
		public const int ITEM_TYPE_FINISH_TRAINING = 25;			// 修業即終了
		public const int ITEM_TYPE_APPRAISEMENT = 50;	// 鑑定依頼用
		public const int ITEM_TYPE_FISHBAIT = 60;		// 釣り餌
		public const int ITEM_TYPE_FISH = 70;			// 魚
		public const int ITEM_TYPE_INHERITANCE_SKILL = 80;	// 奥義
		public const int ITEM_TYPE_DOPING = 90;			// 薬
		public const int ITEM_TYPE_EXP_JOB = 100;		// ジョブ経験値増加
		public const int ITEM_TYPE_EXP_MERIT = 101;		// 心技体経験値増加
		public const int ITEM_TYPE_EXP_PROFICIENT = 105;		// 武器防具熟練度増加
		public const int ITEM_TYPE_JOB_BOOK = 110;		// 転職許可証
		public const int ITEM_TYPE_SUMMON = 120;		// 式姫の型紙
		public const int ITEM_TYPE_RELEASE_LEVEL_CAP = 125; // レベルキャップ解放   
    public const int ITEM_TYPE_SILVER_TICKET = 131;  // 銀チケット
    public const int ITEM_TYPE_GOLD_TICKET = 132;   // 金チケット
    public const int ITEM_TYPE_RAINBOW_TICKET = 133; // 虹チケット
		public const int ITEM_TYPE_INCREASE_ITEM = 150;	// アイテム内容量増加アイテム
		public const int ITEM_TYPE_ENCHANT = 160;		// 付 呪
		public const int ITEM_TYPE_RESET_PASSIVE = 170;	// 式姫の生まれ変わり薬
		public const int ITEM_TYPE_ACQUIRE_BOOK = 190;	// 技・術の秘伝書
		public const int ITEM_TYPE_GARDEN_OBJECT = 200;	// 庭の置物
		public const int ITEM_TYPE_SOUL = 400;			// 闘気
		public const int ITEM_TYPE_FIELD_KEY = 500;		// フィールド鍵アイテム
		public const int ITEM_TYPE_OTHER = 999; 		// その他

		/// <summary>
		/// Values for tab_type; is_exclusion_from_list treats exactly these six values, 1 to 6, as
		/// valid tabs and every other value, including the default 0, as excluded.
		/// </summary>
		public const int TAB_TYPE_STRENGTHENING = 1;		// 強化
		public const int TAB_TYPE_SKILL = 2;				// スキル
		public const int TAB_TYPE_APPRAISEMENT = 3;			// 鑑定
		public const int TAB_TYPE_DELIVERY = 4;				// 仕送り
		public const int TAB_TYPE_MATERIAL = 5;				// 素材
		public const int TAB_TYPE_ETC = 6;					// その他

		// exp_type
		public const int ITEM_EXP_TYPE_OFFENSE = 1;		// 攻撃経験値
		public const int ITEM_EXP_TYPE_DEFENSE = 2;		// 防御力経験値

		// exp_attr
		public const int EXP_ATTR_1 = 1;		// 打撃
		/// <summary>
		/// Attribute codes run 1 to 3, then 10 to 12, then 20 and 21, so they are not indexes; the
		/// doping types below renumber the same eight attributes.
		/// </summary>
		public const int EXP_ATTR_2 = 2;		// 斬撃
		public const int EXP_ATTR_3 = 3;		// 刺突
		public const int EXP_ATTR_10 = 10;		// 火
		public const int EXP_ATTR_11 = 11;		// 水
		public const int EXP_ATTR_12 = 12;		// 風
		public const int EXP_ATTR_20 = 20;		// 聖
		public const int EXP_ATTR_21 = 21;		// 呪
		
		// doping_type
		public const int DOPING_TYPE_HP = 1;	// HP
		public const int DOPING_TYPE_MP = 2;	// MP
		public const int DOPING_TYPE_STRENGTH = 3;		// 筋力
		public const int DOPING_TYPE_DEXTERITY = 4;		// 器用さ
		public const int DOPING_TYPE_INTELLECT = 5;		// 知力
		public const int DOPING_TYPE_AGILITY = 6;		// 素早さ
		public const int DOPING_TYPE_MIND = 7;			// 精神力
		/// <summary>
		/// Attribute doping types are consecutive within each group and do not reuse attribute
		/// numbers: offense runs 11 to 18, defense 21 to 28 and resistance 31 to 38, so
		/// DOPING_TYPE_OFFENSE_ATTR_10 is 14 while EXP_ATTR_10 is 10.
		/// </summary>
		public const int DOPING_TYPE_OFFENSE_ATTR_1 = 11;	// 攻撃-打撃
		public const int DOPING_TYPE_OFFENSE_ATTR_2 = 12;	// 攻撃-斬撃
		public const int DOPING_TYPE_OFFENSE_ATTR_3 = 13;	// 攻撃-刺突
		public const int DOPING_TYPE_OFFENSE_ATTR_10 = 14;	// 攻撃-火
		public const int DOPING_TYPE_OFFENSE_ATTR_11 = 15;	// 攻撃-水
		public const int DOPING_TYPE_OFFENSE_ATTR_12 = 16;	// 攻撃-風
		public const int DOPING_TYPE_OFFENSE_ATTR_20 = 17;	// 攻撃-聖
		public const int DOPING_TYPE_OFFENSE_ATTR_21 = 18;	// 攻撃-呪
		public const int DOPING_TYPE_DEFENSE_ATTR_1 = 21;	// 防御-打撃
		public const int DOPING_TYPE_DEFENSE_ATTR_2 = 22;	// 防御-斬撃
		public const int DOPING_TYPE_DEFENSE_ATTR_3 = 23;	// 防御-刺突
		public const int DOPING_TYPE_DEFENSE_ATTR_10 = 24;	// 防御-火
		public const int DOPING_TYPE_DEFENSE_ATTR_11 = 25;	// 防御-水
		public const int DOPING_TYPE_DEFENSE_ATTR_12 = 26;	// 防御-風
		public const int DOPING_TYPE_DEFENSE_ATTR_20 = 27;	// 防御-聖
		public const int DOPING_TYPE_DEFENSE_ATTR_21 = 28;	// 防御-呪
		/// <summary>
		/// No helper in ItemVOExtension has a case for the resistance types, so they map to an
		/// empty label and a unit value of 0.
		/// </summary>
		public const int DOPING_TYPE_RESISTANCE_ATTR_1 = 31; // 耐性-打撃
		public const int DOPING_TYPE_RESISTANCE_ATTR_2 = 32; // 耐性-斬撃
		public const int DOPING_TYPE_RESISTANCE_ATTR_3 = 33; // 耐性-刺突
		public const int DOPING_TYPE_RESISTANCE_ATTR_10 = 34; // 耐性-火
		public const int DOPING_TYPE_RESISTANCE_ATTR_11 = 35; // 耐性-水
		public const int DOPING_TYPE_RESISTANCE_ATTR_12 = 36; // 耐性-風
		public const int DOPING_TYPE_RESISTANCE_ATTR_20 = 37; // 耐性-聖
		public const int DOPING_TYPE_RESISTANCE_ATTR_21 = 38; // 耐性-呪

		public int id;
		public string name;
		public int num;
		public int total_num;
		public int code;
		public string icon_path;	// アイテムのアイコンの画像パス
		public int so;				// 共鳴値
		public int collision;		// 同時所持上限
		public int rarity;
		public int unit_id = -1;		// UnitVOのid
		public int item_type;		// アイテム種別(see ITEM_TYPE conts)
		/// <summary>
		/// Values outside the TAB_TYPE_ constants make is_exclusion_from_list, and therefore
		/// is_not_show_max_icon, return true.
		/// </summary>
		public int tab_type;		// 所持品画面タブ種別(see TAB_TYPE_ conts)
		public int enchant_item_kind;//付呪の勾玉で付けれるものの種類(1:武器、2:防具、3:飾り、11:刀、12:槍、13:斧、14:弓、15:術、16:癒)
		public int limit_quantity;	//一日(5時区切り)に使用できる量
		public bool appraisement_item;// 未鑑定品か否か（true:鑑定対象、false:鑑定済み）
		public bool tradable;		// 取引できるアイテムか否か（true:取引対象 false:取引不可）
		public bool important_item;	// 重要アイテムか否か（true:重要、false:消耗品）
		public int buy_price;		// 購入価格
		public int sell_price;		// 売却価格
		/// <summary>
		/// Key into gameInfoVO.active_abilities used by GetActiveAbilityMasterVO; a code missing
		/// from that dictionary logs an error and yields null.
		/// </summary>
		public int active_ability_code;
		public bool garden_produceable = false; // 庭作成によるアイテムか否か
		public string description;	// 説明
		public bool trashable;		// 破棄できるアイテムか否か
		public int exp_type;		// 経験値タイプ
		/// <summary>
		/// Read only for ITEM_TYPE_EXP_PROFICIENT items to choose the attribute label; copyFrom
		/// does not copy it.
		/// </summary>
		public int exp_attr;		// 経験値attrタイプ
		public int exp_value;		// 上昇する経験値
		public int recive_count;
		public int target_kind;		// 使用対象種類  1:自分、2:味方、
		public int hp;				// 回復HP 
		public int mp;				// 回復MP
		public string effect;		// アイコン効果名

		public BattleEffectVO battle_effect;	// バトルエフェクト情報  UIResourceMaster.effectsから参照する

		public int action_for_garden_object;
		/// <summary>
		/// Read only when item_type is ITEM_TYPE_DOPING, and holds a DOPING_TYPE_ constant.
		/// </summary>
		public int doping_type;				// 薬の量をどの値に加算するかタイプ
		public int item_index;
		public int left_msec;
		public int recast_sec;				// 経験値増加アイテム、熟練度増加アイテムのクールタイム(秒)
		public double expectation;			// 期待値
		/// <summary>
		/// No comparer here reads this; they sort by name, so or item_type.
		/// </summary>
		public int sort_order;				// 並び順 (既定のソート)

		// for Potion List
		public bool appraisementItemInBag;

		/// <summary>
		/// Maps item_type to a category label for display; several codes share a label (HEAL_HP,
		/// HEAL_MP, RESURRECTION, ANTIDOTE and ANTI_STINK all give 薬品), and codes without a case,
		/// such as 22, 60, 170 and 400, fall to the default その他, the same label as ITEM_TYPE_OTHER.
		/// </summary>
		public string item_type_label {
			get {
				string output = string.Empty;

				switch( item_type ) {
					case ITEM_TYPE_HEAL_HP:
						output = "薬品";
						break;
					case ITEM_TYPE_HEAL_MP:
						output = "薬品";
						break;
					case ITEM_TYPE_ENCOUNT:
						output = "その他";
						break;
					case ITEM_TYPE_ENCOUNT_RATIO:
						output = "その他";
						break;
					case ITEM_TYPE_NAMED_ENCOUNT:
						output = "その他";
						break;
					case ITEM_TYPE_RESURRECTION:
						output = "薬品";
						break;
					case ITEM_TYPE_JUMP:
						output = "その他";
						break;
					case ITEM_TYPE_ANTIDOTE:
						output = "薬品";
						break;
					case ITEM_TYPE_ANTI_STINK:
						output = "薬品";
						break;
					case ITEM_TYPE_EXP_UP:
						output = "取得経験値アップ";
						break;
					case ITEM_TYPE_PROFICIENT_EXP_UP:
						output = "取得熟練度アップ";
						break;
					case ITEM_TYPE_FINISH_TRAINING:
						output = "修業即終了";
						break;
					case ITEM_TYPE_APPRAISEMENT:
						output = "未鑑定品";
						break;
					case ITEM_TYPE_FISH:
						output = "魚";
						break;
					case ITEM_TYPE_INHERITANCE_SKILL:
						output = "スキル秘伝書";
						break;
					case ITEM_TYPE_DOPING:
						output = "種";
						break;
					case ITEM_TYPE_EXP_JOB:
						output = "ジョブ経験値増加";
						break;
					case ITEM_TYPE_EXP_MERIT:
						output = "心技体経験値増加";
						break;
					case ITEM_TYPE_EXP_PROFICIENT:
						output = "熟練度増加";
						break;
					case ITEM_TYPE_JOB_BOOK:
						output = "転職許可証";
						break;
					case ITEM_TYPE_SUMMON:
						output = "式姫の型紙";
						break;
					case ITEM_TYPE_RELEASE_LEVEL_CAP:
						output = "その他";
						break;
          case ITEM_TYPE_SILVER_TICKET:
            output = "銀チケット";
            break;
          case ITEM_TYPE_GOLD_TICKET:
            output = "金チケット";
            break;
          case ITEM_TYPE_RAINBOW_TICKET:
            output = "虹チケット";
            break;
					case ITEM_TYPE_INCREASE_ITEM:
						output = "その他";
						break;
					case ITEM_TYPE_ENCHANT:
						output = "付呪の勾玉";
						break;
					case ITEM_TYPE_ACQUIRE_BOOK:
						output = "技・術の秘伝書";
						break;
					case ITEM_TYPE_GARDEN_OBJECT:
						output = "庭の置物";
						break;
					case ITEM_TYPE_FIELD_KEY:
						output = "フィールド鍵アイテム";
						break;
					case ITEM_TYPE_OTHER:
						output = "その他";
						break;
					default:
						output = "その他";
						break;
				}

				return output;
			}
		}

		/// <summary>
		/// True for seven types: EXP_JOB, EXP_MERIT, EXP_PROFICIENT, EXP_UP, PROFICIENT_EXP_UP,
		/// DOPING and ACQUIRE_BOOK; everything else, including heal and ticket types, returns
		/// false.
		/// </summary>
		public bool usable {
			get {
				switch( item_type ) {
					case ITEM_TYPE_EXP_JOB:	
					case ITEM_TYPE_EXP_MERIT:	
					case ITEM_TYPE_EXP_PROFICIENT:	
					case ITEM_TYPE_EXP_UP:	
					case ITEM_TYPE_PROFICIENT_EXP_UP:	
					case ITEM_TYPE_DOPING:	
					case ITEM_TYPE_ACQUIRE_BOOK:
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Same list as usable minus EXP_UP and PROFICIENT_EXP_UP, so every item usable on a unit
		/// is also usable, while those two types are usable but not usable_to_unit.
		/// </summary>
		public bool usable_to_unit {
			get {
				switch( item_type ) {
					case ITEM_TYPE_EXP_JOB:	
					case ITEM_TYPE_EXP_MERIT:	
					case ITEM_TYPE_EXP_PROFICIENT:	
					case ITEM_TYPE_DOPING:	
					case ITEM_TYPE_ACQUIRE_BOOK:
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// True when the item is excluded from lists or its code equals any of the six license
		/// codes in gameInfoVO; the exclusion check runs first, so the shared game info is read
		/// only for items on a valid tab.
		/// </summary>
		public bool is_not_show_max_icon {
			get {

				if (this.is_exclusion_from_list) {
					return true;
				}
			    else if( code == Core.App.core.gameInfoVO.license_cut_code
			        || code == Core.App.core.gameInfoVO.license_pierce_code
			        || code == Core.App.core.gameInfoVO.license_crush_code
			        || code == Core.App.core.gameInfoVO.license_shoot_code
			        || code == Core.App.core.gameInfoVO.license_magic_code
			        || code == Core.App.core.gameInfoVO.license_heal_code ) {	// 免許皆伝
					return true;
				}
				
				return false;
			}
		}

        /// <summary>
        /// Switches on tab_type alone; for example, tab_type 3 gives false and tab_type 0 or 7
        /// gives true.
        /// </summary>
        public bool is_exclusion_from_list {
            get {
                switch (tab_type)
                {
                    case TAB_TYPE_STRENGTHENING:
                    case TAB_TYPE_SKILL:
                    case TAB_TYPE_APPRAISEMENT:
                    case TAB_TYPE_DELIVERY:
                    case TAB_TYPE_MATERIAL:
                    case TAB_TYPE_ETC:
                        return false;
                    default:
                        return true;
                }
            }
        }

		//　名前でアイテムをソートする時、ASCII順にする為の関数
		public static int name_Ascending (ItemVO x, ItemVO y) {
			
			// string.Compare may return any negative or positive value; the branches below
			// normalise it to -1, 0 or 1.
			int ret = string.Compare(x.name, y.name, StringComparison.Ordinal);
			if(ret == 0) {
				return 0;
			}
			else if(ret < 0) {
				return -1;
			}
			else {
				return 1;
			}
		}
		
		// 共鳴値のソート用関数
		public static int so_Ascending (ItemVO x, ItemVO y) {
			// Returns -1, 1 or 0 by comparing so values; items with equal so have no defined order
			// under List.Sort, which is not stable.
			if( x.so < y.so ) {
				return -1;
			}
			else if( x.so > y.so ) {
				return 1;
			}
			return 0;
		}
		
		// 種類名のソート用関数
		public static int item_type_Ascending (ItemVO x, ItemVO y) {
			// Returns the raw difference of the codes, so the size varies: ITEM_TYPE_FISH (70)
			// against ITEM_TYPE_HEAL_HP (1) gives 69, and callers should test only the sign.
			return x.item_type - y.item_type;
		}
		
		/// <summary>
		/// Copies field by field from a_vo, which must be non-null; so, rarity, total_num, unit_id,
		/// tab_type, exp_attr, exp_value, active_ability_code, recive_count, recast_sec, sort_order
		/// and appraisementItemInBag are not copied and keep their current values.
		/// </summary>
		public void copyFrom (ItemVO a_vo) {
			this.id = a_vo.id;
			this.name = a_vo.name;
			this.num = a_vo.num;
			this.code = a_vo.code;
			this.collision = a_vo.collision;
			this.icon_path = a_vo.icon_path;
			this.item_type = a_vo.item_type;
			this.enchant_item_kind = a_vo.enchant_item_kind;
			this.limit_quantity = a_vo.limit_quantity;
			this.appraisement_item = a_vo.appraisement_item;
			this.tradable = a_vo.tradable;
			this.important_item = a_vo.important_item;
			this.buy_price = a_vo.buy_price;
			this.sell_price = a_vo.sell_price;
			this.action_for_garden_object = a_vo.action_for_garden_object;
			this.garden_produceable = a_vo.garden_produceable;
			this.description = a_vo.description;
			this.trashable = a_vo.trashable;
			this.exp_type = a_vo.exp_type;
			this.target_kind = a_vo.target_kind;
			this.hp = a_vo.hp;
			this.mp = a_vo.mp;
			this.effect = a_vo.effect;
			this.battle_effect = a_vo.battle_effect;
			this.doping_type = a_vo.doping_type;
			this.item_index = a_vo.item_index;
			this.left_msec = a_vo.left_msec;
			this.expectation = a_vo.expectation;
		}
	}

	/// <summary>
	/// Extension methods that read ItemVO codes; none of them change the item.
	/// </summary>
	public static class ItemVOExtension {

		// アイテムの効果対象となるパラメータ名を返す
		public static string GetItemTargetParameterTitle( this ItemVO itemVO ) {

			// Starts empty and stays empty for item types other than EXP_JOB, EXP_MERIT,
			// EXP_PROFICIENT and DOPING, and for attribute or doping codes that have no case.
			string targetParameterLabel = string.Empty;

			// 各アイテム効果が強化対象および防御・熟練が何かも参照して　表記をSET
			switch ( itemVO.item_type ) {
				case ItemVO.ITEM_TYPE_EXP_JOB:
					targetParameterLabel = "Exp";
					break;

				case ItemVO.ITEM_TYPE_EXP_MERIT:
					targetParameterLabel = "心技体";
					break;

				case ItemVO.ITEM_TYPE_EXP_PROFICIENT:
					// Only the offense value selects offense labels; ITEM_EXP_TYPE_DEFENSE and any
					// other exp_type, including 0, take the else branch.
					if ( itemVO.exp_type == ItemVO.ITEM_EXP_TYPE_OFFENSE ) {
						switch ( itemVO.exp_attr ) {
							case ItemVO.EXP_ATTR_1: targetParameterLabel = "攻撃ー打撃"; break;
							case ItemVO.EXP_ATTR_2: targetParameterLabel = "攻撃ー斬撃"; break;
							case ItemVO.EXP_ATTR_3: targetParameterLabel = "攻撃ー刺突"; break;
							case ItemVO.EXP_ATTR_10: targetParameterLabel = "攻撃ー火"; break;
							case ItemVO.EXP_ATTR_11: targetParameterLabel = "攻撃ー水"; break;
							case ItemVO.EXP_ATTR_12: targetParameterLabel = "攻撃ー風"; break;
							case ItemVO.EXP_ATTR_20: targetParameterLabel = "攻撃ー聖"; break;
							case ItemVO.EXP_ATTR_21: targetParameterLabel = "攻撃ー呪"; break;
						}
					}
					else {
						switch ( itemVO.exp_attr ) {
							case ItemVO.EXP_ATTR_1: targetParameterLabel = "防御ー打撃"; break;
							case ItemVO.EXP_ATTR_2: targetParameterLabel = "防御ー斬撃"; break;
							case ItemVO.EXP_ATTR_3: targetParameterLabel = "防御ー刺突"; break;
							case ItemVO.EXP_ATTR_10: targetParameterLabel = "防御ー火"; break;
							case ItemVO.EXP_ATTR_11: targetParameterLabel = "防御ー水"; break;
							case ItemVO.EXP_ATTR_12: targetParameterLabel = "防御ー風"; break;
							case ItemVO.EXP_ATTR_20: targetParameterLabel = "防御ー聖"; break;
							case ItemVO.EXP_ATTR_21: targetParameterLabel = "防御ー呪"; break;
						}
					}
					break;

				case ItemVO.ITEM_TYPE_DOPING:
					// Doping items are labelled by doping_type, not exp_attr, so doping type 14
					// gives 攻撃ー火, just as exp_attr 10 does for an offense proficiency item.
					switch ( itemVO.doping_type ) {
						case ItemVO.DOPING_TYPE_HP: targetParameterLabel = "HP"; break;
						case ItemVO.DOPING_TYPE_MP: targetParameterLabel = "MP"; break;
						case ItemVO.DOPING_TYPE_STRENGTH: targetParameterLabel = "筋力"; break;
						case ItemVO.DOPING_TYPE_INTELLECT: targetParameterLabel = "知力"; break;
						case ItemVO.DOPING_TYPE_AGILITY: targetParameterLabel = "素早さ"; break;
						case ItemVO.DOPING_TYPE_DEXTERITY: targetParameterLabel = "器用さ"; break;
						case ItemVO.DOPING_TYPE_MIND: targetParameterLabel = "精神力"; break;
						case ItemVO.DOPING_TYPE_OFFENSE_ATTR_1: targetParameterLabel = "攻撃ー打撃"; break;
						case ItemVO.DOPING_TYPE_OFFENSE_ATTR_2: targetParameterLabel = "攻撃ー斬撃"; break;
						case ItemVO.DOPING_TYPE_OFFENSE_ATTR_3: targetParameterLabel = "攻撃ー刺突"; break;
						case ItemVO.DOPING_TYPE_OFFENSE_ATTR_10: targetParameterLabel = "攻撃ー火"; break;
						case ItemVO.DOPING_TYPE_OFFENSE_ATTR_11: targetParameterLabel = "攻撃ー水"; break;
						case ItemVO.DOPING_TYPE_OFFENSE_ATTR_12: targetParameterLabel = "攻撃ー風"; break;
						case ItemVO.DOPING_TYPE_OFFENSE_ATTR_20: targetParameterLabel = "攻撃ー聖"; break;
						case ItemVO.DOPING_TYPE_OFFENSE_ATTR_21: targetParameterLabel = "攻撃ー呪"; break;
						case ItemVO.DOPING_TYPE_DEFENSE_ATTR_1: targetParameterLabel = "防御ー打撃"; break;
						case ItemVO.DOPING_TYPE_DEFENSE_ATTR_2: targetParameterLabel = "防御ー斬撃"; break;
						case ItemVO.DOPING_TYPE_DEFENSE_ATTR_3: targetParameterLabel = "防御ー刺突"; break;
						case ItemVO.DOPING_TYPE_DEFENSE_ATTR_10: targetParameterLabel = "防御ー火"; break;
						case ItemVO.DOPING_TYPE_DEFENSE_ATTR_11: targetParameterLabel = "防御ー水"; break;
						case ItemVO.DOPING_TYPE_DEFENSE_ATTR_12: targetParameterLabel = "防御ー風"; break;
						case ItemVO.DOPING_TYPE_DEFENSE_ATTR_20: targetParameterLabel = "防御ー聖"; break;
						case ItemVO.DOPING_TYPE_DEFENSE_ATTR_21: targetParameterLabel = "防御ー呪"; break;
					}
					break;
			}

			return targetParameterLabel;
		}

		// 薬アイテムの対象となるユニットの現在値を返す
		public static int GetDopingItemUnitValue( this ItemVO itemVO, UnitVO unitVO ) {

			// Returns the unit's current max or total stat for the doping target, e.g.
			// DOPING_TYPE_STRENGTH gives unitVO.total_strength; non-doping items and unmatched
			// doping types return 0 without touching unitVO, which needs to be non-null only when
			// a case matches.
			if ( itemVO.item_type == ItemVO.ITEM_TYPE_DOPING ) {
				switch ( itemVO.doping_type ) {
					case ItemVO.DOPING_TYPE_HP: return unitVO.max_hp;
					case ItemVO.DOPING_TYPE_MP: return unitVO.max_mp;
					case ItemVO.DOPING_TYPE_STRENGTH: return unitVO.total_strength;
					case ItemVO.DOPING_TYPE_INTELLECT: return unitVO.total_intellect;
					case ItemVO.DOPING_TYPE_AGILITY: return unitVO.total_agility;
					case ItemVO.DOPING_TYPE_DEXTERITY: return unitVO.total_dexterity;
					case ItemVO.DOPING_TYPE_MIND: return unitVO.total_mind;
					case ItemVO.DOPING_TYPE_OFFENSE_ATTR_1: return unitVO.total_offense_attr1;
					case ItemVO.DOPING_TYPE_OFFENSE_ATTR_2: return unitVO.total_offense_attr2;
					case ItemVO.DOPING_TYPE_OFFENSE_ATTR_3: return unitVO.total_offense_attr3;
					case ItemVO.DOPING_TYPE_OFFENSE_ATTR_10: return unitVO.total_offense_attr10;
					case ItemVO.DOPING_TYPE_OFFENSE_ATTR_11: return unitVO.total_offense_attr11;
					case ItemVO.DOPING_TYPE_OFFENSE_ATTR_12: return unitVO.total_offense_attr12;
					case ItemVO.DOPING_TYPE_OFFENSE_ATTR_20: return unitVO.total_offense_attr20;
					case ItemVO.DOPING_TYPE_OFFENSE_ATTR_21: return unitVO.total_offense_attr21;
					case ItemVO.DOPING_TYPE_DEFENSE_ATTR_1: return unitVO.total_defense_attr1;
					case ItemVO.DOPING_TYPE_DEFENSE_ATTR_2: return unitVO.total_defense_attr2;
					case ItemVO.DOPING_TYPE_DEFENSE_ATTR_3: return unitVO.total_defense_attr3;
					case ItemVO.DOPING_TYPE_DEFENSE_ATTR_10: return unitVO.total_defense_attr10;
					case ItemVO.DOPING_TYPE_DEFENSE_ATTR_11: return unitVO.total_defense_attr11;
					case ItemVO.DOPING_TYPE_DEFENSE_ATTR_12: return unitVO.total_defense_attr12;
					case ItemVO.DOPING_TYPE_DEFENSE_ATTR_20: return unitVO.total_defense_attr20;
					case ItemVO.DOPING_TYPE_DEFENSE_ATTR_21: return unitVO.total_defense_attr21;
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns null for a null item; otherwise looks up active_ability_code in the shared
		/// gameInfoVO.active_abilities dictionary and, on a miss, logs an error with the code
		/// before returning null, so callers must handle null in both cases.
		/// </summary>
		public static ActiveAbilityMasterVO GetActiveAbilityMasterVO( this ItemVO itemVO ) {
			if( itemVO == null ) {
				return null;
			}

			var active_ability_code = itemVO.active_ability_code;
			var active_ability_dic = Core.App.core.gameInfoVO.active_abilities;
			ActiveAbilityMasterVO ret = null;
			if( active_ability_dic.TryGetValue( active_ability_code, out ret ) ) {
				return ret;
			}
			else {
				Debug.logger.LogError( "Error", "[ItemVO.GetActiveAbilityMasterVO] not found ActiveAbilityMasterVO, code:" + active_ability_code );
				return null;
			}
		}
	}
}
