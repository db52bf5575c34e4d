/*
 * Records a unit's level-up outcome: times levelled, old exp values, stat differences, and the
 * active, passive and heroine passive abilities learned.
 */
using System.Collections.Generic;

namespace Jalriren.VO {
	public class LevelUpResultUnitVO {
		public UnitVO unitVO;

		public int levelup_times;
		public int exp_old;
		public int exp_next_old;
		public DetailStatusesVO diffDetailsStatusesVO;
		public List<ActiveAbilityVO> learnedActiveAbilityVOs;
		public List<PassiveAbilityVO> learnedPassiveAbilityVOs;
		public List<PassiveAbilityVO> learnedHeroinePassiveAbilityVOs;
	}
}
