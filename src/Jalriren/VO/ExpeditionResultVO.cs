/*
 * Collects the results of a finished expedition: rank and unit level-ups, money, experience,
 * normal and bonus items, rental owner details and newly opened areas.
 */
using System.Collections.Generic;

using Jalriren.VO;

namespace Jalriren.VO {
	public class ExpeditionResultVO
	{
		public string region_name;
		public int region_id;
		public bool is_event;
		public string map_name;
		public int rank_exp;
		public int up_rank_num;
		public int up_max_ap;
		public List<LevelUpResultUnitVO> levelUpResultUnitVOs = new List<LevelUpResultUnitVO>();
		public int money;
		public int exp;
		public int bonus_exp;
		public List<ItemVO> itemVOs = new List<ItemVO>();
		public List<ItemVO> bonusItemVOs = new List<ItemVO>();//ボーナスアイテム

		public bool is_achieve_reward;
		public int first_achievement_point_bonus;

		public bool rental_owner_is_friend;

		public string rental_owner_name;
		public int rental_owner_rank;

		public bool is_last_story;

		/// <summary>
		/// Not initialised, unlike the item lists, so it is null until assigned.
		/// </summary>
		public List<Dictionary<string, string>> open_areas;
	}
}
