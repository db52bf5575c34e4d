using System.Collections.Generic;
using System.Reflection;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.Database;

namespace Jalriren.VO
{
	/// <summary>
	/// One unit (式姫) of a player as the server sends it, plus what the client writes during a battle.
	/// The proxies merge later reads into the same instance, so screens may keep a reference.
	/// </summary>
	public class UnitVO : UnitVOBase
	{
		public const string ESTIMATE_LEVEL = "level";
		public const string ESTIMATE_EXP = "exp";
		public const string ESTIMATE_MAX_EXP = "max_exp";

		public int player_id;			// 所有プレイヤー
		public int job_code;
		public int job_kind;			// JobVO.KIND_ (1-6)
		public int job_level;
		public string job_name;
		public int rarity;
		public string description;
		public string face_name;

		public int exp;					// 累計経験値
		public int next_exp;			// 次のレベルになる累計経験値
		public int max_hp;
		public int max_mp;
		public int real_hp;
		public int real_mp;

		// 戦闘中にクライアントが書き換える
		public int sp;
		public int until_next_turn;
		public bool hate;
		public bool action_inquiry;		// 行動指示済み
		public int order;				// 並び順
		public bool hasStun;
		public bool hasSilence;
		public bool hasBerserker;

		public int ai_type;
		public List<ActiveAbilityVO> active_abilities = new List<ActiveAbilityVO>();
		public List<PassiveAbilityVO> passive_abilities = new List<PassiveAbilityVO>();
		public List<ActiveAbilityVO> active_ability_compose_estimate = new List<ActiveAbilityVO>();		// 合成予測のみ
		public List<PassiveAbilityVO> passive_ability_compose_estimate = new List<PassiveAbilityVO>();	// 合成予測のみ
		public int skill_limit_count;
		public int magic_limit_count;
		public int passive_limit_count;

		// 装備 (null:なし)
		public EquipmentVO weapon;
		public EquipmentVO shield;
		public EquipmentVO armor;
		public EquipmentVO lower_part;
		public EquipmentVO arm;
		public EquipmentVO accessory;

		public bool in_party;
		public bool in_current_party;
		public int current_party_index;		// 1始まり
		public bool player_unit_flg;		// 主人公
		public bool isOwn = true;			// false:助っ人
		public bool deletion_lock;
		public bool traveling;				// 放浪中
		public bool returnable;				// 帰還可能
		public int left_sec;				// 放浪の残り秒数
		public bool is_summon_new;

		// 心技体
		public int merit_exp;
		public int merit_exp_max;
		public int merit_hp;
		public int merit_hp_cap;
		public int merit_mp;
		public int merit_mp_cap;
		public int merit_offense_attr1, merit_offense_attr2, merit_offense_attr3, merit_offense_attr10;
		public int merit_offense_attr11, merit_offense_attr12, merit_offense_attr20, merit_offense_attr21;
		public int merit_offense_attr1_cap, merit_offense_attr2_cap, merit_offense_attr3_cap, merit_offense_attr10_cap;
		public int merit_offense_attr11_cap, merit_offense_attr12_cap, merit_offense_attr20_cap, merit_offense_attr21_cap;
		public int merit_defense_attr1, merit_defense_attr2, merit_defense_attr3, merit_defense_attr10;
		public int merit_defense_attr11, merit_defense_attr12, merit_defense_attr20, merit_defense_attr21;
		public int merit_defense_attr1_cap, merit_defense_attr2_cap, merit_defense_attr3_cap, merit_defense_attr10_cap;
		public int merit_defense_attr11_cap, merit_defense_attr12_cap, merit_defense_attr20_cap, merit_defense_attr21_cap;

		// 能力値 (薬の加算対象)
		public int total_strength, total_dexterity, total_intellect, total_mind, total_agility;
		public int total_offense_attr1, total_offense_attr2, total_offense_attr3, total_offense_attr10;
		public int total_offense_attr11, total_offense_attr12, total_offense_attr20, total_offense_attr21;
		public int total_defense_attr1, total_defense_attr2, total_defense_attr3, total_defense_attr10;
		public int total_defense_attr11, total_defense_attr12, total_defense_attr20, total_defense_attr21;

		// 直前の薬による変化量
		public int change_max_hp, change_max_mp;
		public int change_total_strength, change_total_dexterity, change_total_intellect, change_total_mind, change_total_agility;
		public int change_total_offense_attr1, change_total_offense_attr2, change_total_offense_attr3, change_total_offense_attr10;
		public int change_total_offense_attr11, change_total_offense_attr12, change_total_offense_attr20, change_total_offense_attr21;
		public int change_total_defense_attr1, change_total_defense_attr2, change_total_defense_attr3, change_total_defense_attr10;
		public int change_total_defense_attr11, change_total_defense_attr12, change_total_defense_attr20, change_total_defense_attr21;

		// 熟練度 (累計経験値とレベル)
		public int offense_attr1_exp, offense_attr2_exp, offense_attr3_exp, offense_attr10_exp;
		public int offense_attr11_exp, offense_attr12_exp, offense_attr20_exp, offense_attr21_exp;
		public int defense_attr1_exp, defense_attr2_exp, defense_attr3_exp, defense_attr10_exp;
		public int defense_attr11_exp, defense_attr12_exp, defense_attr20_exp, defense_attr21_exp;
		public int offense_attr1_level, offense_attr2_level, offense_attr3_level, offense_attr10_level;
		public int offense_attr11_level, offense_attr12_level, offense_attr20_level, offense_attr21_level;
		public int defense_attr1_level, defense_attr2_level, defense_attr3_level, defense_attr10_level;
		public int defense_attr11_level, defense_attr12_level, defense_attr20_level, defense_attr21_level;

		#region Properties
		/// <summary>
		/// Asset name of the unit's pictures, e.g. "c_0_101_0001" for face_name "0_101".
		/// </summary>
		public string image_name
		{
			get { return "c_" + face_name + "_0001"; }
		}

		public string chip_path
		{
			get { return AssetBundlePaths.char_chip_path + image_name; }
		}

		public string face_icon_image_path
		{
			get { return AssetBundlePaths.face_icon_path + image_name; }
		}

		public string face_paper_image_path
		{
			get { return AssetBundlePaths.face_paper_path + image_name; }
		}

		public string face_scene_image_path
		{
			get { return AssetBundlePaths.face_scene_path + image_name; }
		}

		/// <summary>
		/// What the unit says when it leaves on a journey (its job's travel-leave line), or an
		/// empty string when the job has none.
		/// </summary>
		public string messageTravelLeave
		{
			get
			{
				JobMessageMaster message = MasterDatabase.FindJobMessage(job_code, JobMessageMaster.MESSAGE_TYPE_TRAVEL_LEAVE);
				return message != null ? message.body : string.Empty;
			}
		}
		#endregion

		/// <summary>
		/// The own unit of that id, or null (e.g. when nothing equips an item).
		/// </summary>
		public static UnitVO FindBy(int id)
		{
			if (App.core.unitVOs == null)
			{
				return null;
			}
			return App.core.unitVOs.Find(u => u.id == id);
		}

		/// <summary>
		/// The player's own unit (the heroine): the unit of playerVO.unit_id, else the one flagged
		/// player_unit_flg; null before the units are loaded.
		/// </summary>
		public static UnitVO GetMyUnit()
		{
			List<UnitVO> units = App.core.unitVOs;
			if (units == null)
			{
				return null;
			}
			UnitVO unit = null;
			if (App.core.playerVO != null)
			{
				unit = units.Find(u => u.id == App.core.playerVO.unit_id);
			}
			return unit ?? units.Find(u => u.player_unit_flg);
		}

		/// <summary>
		/// Whether this unit can set the ability: it asks for no weapon (equipment_type 0) or for the
		/// type of the unit's weapon (1 刀, 2 槍, 3 斧, 4 弓, 5 扇), which is the job kind when no
		/// weapon is worn.
		/// </summary>
		public bool AbleToSetActiveAbilityCheck(ActiveAbilityVO activeAbilityVO)
		{
			if (activeAbilityVO == null)
			{
				return false;
			}
			if (activeAbilityVO.equipment_type == 0)
			{
				return true;
			}
			int weaponType = weapon != null ? weapon.equipment_type : job_kind;
			return activeAbilityVO.equipment_type == weaponType;
		}

		/// <summary>
		/// Total proficiency exp of one attribute. kind: 1 offense, 2 defense; attr: 1,2,3,10,11,12,20,21.
		/// </summary>
		public int attr_exp(int kind, int attr)
		{
			return AttrValue(kind, attr, "_exp");
		}

		/// <summary>
		/// Proficiency level of one attribute.
		/// </summary>
		public int attr_level(int kind, int attr)
		{
			return AttrValue(kind, attr, "_level");
		}

		/// <summary>
		/// Total proficiency exp at which the next level starts; the current exp when at the top.
		/// </summary>
		public int attr_req_exp(int kind, int attr)
		{
			ProficientLevelMaster next = MasterDatabase.FindProficientLevel(AttrKind(kind), attr_level(kind, attr) + 1);
			return next != null ? next.require_exp : attr_exp(kind, attr);
		}

		/// <summary>
		/// Job level, total exp and next-level exp after gaining gainExp, level-ups carried over up to
		/// the level cap. Keys "level", "exp", "max_exp".
		/// </summary>
		public Dictionary<string, int> EstimateJobValues(int gainExp)
		{
			int level = job_level;
			int total = exp + gainExp;
			while (!IsJobLevelMax(level) && MasterDatabase.HasJobLevel(level + 1) && total >= MasterDatabase.JobTotalExp(level + 1))
			{
				level++;
			}
			int maxExp;
			if (!IsJobLevelMax(level) && MasterDatabase.HasJobLevel(level + 1))
			{
				maxExp = MasterDatabase.JobTotalExp(level + 1);
			}
			else
			{
				// 最大レベル: バーは満タンで止める
				maxExp = MasterDatabase.HasJobLevel(level) ? MasterDatabase.JobTotalExp(level) : total;
				total = maxExp;
			}
			return BuildEstimate(level, total, maxExp);
		}

		/// <summary>
		/// Proficiency level, total exp and next-level exp of one attribute after gaining gainExp.
		/// Keys "level", "exp", "max_exp".
		/// </summary>
		public Dictionary<string, int> EstimateAttrValues(int kind, int attr, int gainExp)
		{
			int masterKind = AttrKind(kind);
			int level = attr_level(kind, attr);
			int total = attr_exp(kind, attr) + gainExp;
			ProficientLevelMaster next = MasterDatabase.FindProficientLevel(masterKind, level + 1);
			while (next != null && total >= next.require_exp)
			{
				level++;
				next = MasterDatabase.FindProficientLevel(masterKind, level + 1);
			}
			int maxExp;
			if (next != null)
			{
				maxExp = next.require_exp;
			}
			else
			{
				ProficientLevelMaster current = MasterDatabase.FindProficientLevel(masterKind, level);
				maxExp = current != null ? current.require_exp : total;
				total = maxExp;
			}
			return BuildEstimate(level, total, maxExp);
		}

		/// <summary>
		/// Whether a job level is at the game's level cap.
		/// </summary>
		public bool IsJobLevelMax(int level)
		{
			return level >= App.core.gameInfoVO.level_cap;
		}

		/// <summary>
		/// Whether a proficiency level is the last of its kind (no master row for the next level).
		/// </summary>
		public bool IsAttrLevelMax(int kind, int level)
		{
			return MasterDatabase.FindProficientLevel(AttrKind(kind), level + 1) == null;
		}

		static Dictionary<string, int> BuildEstimate(int level, int exp, int maxExp)
		{
			Dictionary<string, int> values = new Dictionary<string, int>();
			values[ESTIMATE_LEVEL] = level;
			values[ESTIMATE_EXP] = exp;
			values[ESTIMATE_MAX_EXP] = maxExp;
			return values;
		}

		// 1:攻撃 それ以外:防御 (ItemVO.ITEM_EXP_TYPE_ と同じ値)
		static int AttrKind(int kind)
		{
			return kind == ProficientLevelMaster.KIND_OFFENSE ? ProficientLevelMaster.KIND_OFFENSE : ProficientLevelMaster.KIND_DEFENSE;
		}

		int AttrValue(int kind, int attr, string suffix)
		{
			string prefix = AttrKind(kind) == ProficientLevelMaster.KIND_OFFENSE ? "offense_attr" : "defense_attr";
			FieldInfo field = typeof(UnitVO).GetField(prefix + attr + suffix);
			return field != null ? (int)field.GetValue(this) : 0;
		}
	}
}
