/*
 * Models one passive ability with its level, experience and attribute values. It derives its
 * display name and experience progress from App.core.passiveAbilityExpMasters, a table keyed by
 * level. It also provides comparison methods for sorting lists and a count of the passives a unit
 * has set. The progress properties read that shared table on every access, so the table must be
 * loaded before they are used.
 */
using System;
using System.Linq;
using Jalriren.Core;

namespace Jalriren.VO
{
    public class PassiveAbilityVO : IPassiveAndActiveVO
    {
        public int id;
        public int code;
        public String _name;
        public bool max_level_flg;
        public String description;
        public bool is_set;
        public bool unit_owner;
        public int level;
        public int exp;
        public int next_exp;

        public String kind_name;
        public int kind;
		public int rarity;
        public int offense_attr1;
        public int offense_attr2;
        public int offense_attr3;
        public int offense_attr10;
        public int offense_attr11;
        public int offense_attr12;
        public int offense_attr20;
        public int offense_attr21;
        public int defense_attr1;
        public int defense_attr2;
        public int defense_attr3;
        public int defense_attr10;
        public int defense_attr11;
        public int defense_attr12;
        public int defense_attr20;
        public int defense_attr21;

		public	bool	compose_add;

		public	bool	compose_upgrade;

		public	int		compose_upgrade_ratio;

		public	bool	compose_added;

		public	bool	compose_upgraded;

        /// <summary>
        /// Returns the stored _name only when it is non-null and differs from kind_name; otherwise
        /// it builds kind_name plus level_label, e.g. kind_name "Guard" at level 3 gives "Guard
        /// Lv.3".
        /// </summary>
        public String name
        {
            set{ _name = value; }
            get
            {
                if (_name != kind_name && _name != null)
                {
                    return _name;
                }
                else
                {
                    return kind_name + " " + level_label;
                }
            }

        }

        /**
        * スキル・魔法のレベルを表示
        */
        public String level_label
        {
            get
            {
                return "Lv." + level;
            }
        }

        /**
        * 経験値必要量
        */
        public int total_next_exp
        {
            get {
                // Reads the table entry for the next level. When level + 1 has no entry, the
                // result is 0, and rest_exp and exp_fill_amount treat 0 as having no next level.
                return (App.core.passiveAbilityExpMasters.Keys.Contains(level + 1)) ? App.core.passiveAbilityExpMasters[level+1] : 0;
            }
        }

        /**
        * 次のレベルまでに必要な経験地
        */
        public int rest_exp
        {
            get {
                // Subtracts current exp from the next level's total, e.g. a total of 300 and exp
                // 250 give 50; the result is 0 when there is no next level.
                return (total_next_exp > 0) ? total_next_exp - exp : 0;
            }
        }

        /**
        * 経験値ゲージの増加量取得
        */
        public float exp_fill_amount
        {
            get {
                // Gives the fraction of the current level's span that exp covers. With a table
                // total of 100 at this level, 300 at the next and exp 200, the result is
                // (200-100)/(300-100) = 0.5. It returns 0 when there is no next level or when
                // next_exp is not above this level's total. Whenever a next level exists, the
                // current level also needs a table entry or the indexer throws.
                return (total_next_exp > 0 && next_exp > App.core.passiveAbilityExpMasters[level]) ? (float)(exp - App.core.passiveAbilityExpMasters[level]) / (float)(total_next_exp - App.core.passiveAbilityExpMasters[level]) : 0f;
            }
        }

        /**
        * Unityのリストソート用(SortByDescendingで使うのに必要)
        */
        public int GetLevel()
        {
            return level;
        }

        /**
        * Unityのリストソート用(SortByDescendingで使うのに必要)
        */
        public int GetCode()
        {
            return code;
        }

        /**
        * キー(code)の昇順で比較する
        */
        public static int CodeAscending(PassiveAbilityVO x, PassiveAbilityVO y)
        {
            // The subtraction gives the sign that List.Sort expects; e.g. codes 4 and 9 give -5,
            // so 4 comes first.
            return x.code - y.code;
        }

        /**
        * レベルの昇順で比較する
        * 同じレベルならコードの昇順で
        */
        public static int LevelAsceding(PassiveAbilityVO x, PassiveAbilityVO y)
        {
            // Level decides the order first and code breaks ties; e.g. two level-2 entries with
            // codes 7 and 3 are ordered 3 before 7.
            if (x.level == y.level)
            {
                return x.code - y.code;
            }
            else
            {
                return x.level - y.level;
            }
        }

        /**
         * ユニットの装備済みパッシブ数のみを取得する
         */
        public static int GetEquipPassivesNum(UnitVO unitVO)
        {
            int equipPassivesNum = 0;
            // A null passive_abilities list counts as 0 rather than throwing; otherwise only
            // entries with is_set true are counted.
            if(unitVO.passive_abilities != null) {
                equipPassivesNum = unitVO.passive_abilities.Count(passiveAbilityVO => passiveAbilityVO.is_set);
            }
            return equipPassivesNum;
        }
    }
}
