/*
 * Collects one preset's equipment, passives, skills and magics, together with error levels and
 * messages. The constructor creates every list empty, so callers can add to them without null
 * checks.
 */
using System;
using System.Collections.Generic;

namespace Jalriren.VO
{
	public class PresetVO
	{
		public List<EquipmentVO> equipments;
		public List<int> errorLevels;
		public List<String> errorMessages;
		public List<PassiveAbilityVO> passives;
        public List<ActiveAbilityVO> skills;
        public List<ActiveAbilityVO> magics;

        public PresetVO()
        {
            equipments = new List<EquipmentVO>();
            errorLevels = new List<int>();
            errorMessages = new List<string>();
            passives = new List<PassiveAbilityVO>();
            skills = new List<ActiveAbilityVO>();
            magics = new List<ActiveAbilityVO>();
        }
	}
}
