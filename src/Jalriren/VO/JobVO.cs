/*
 * Holds a job's base stats and per-stat caps, with helpers that read shared game data on
 * Core.App.core. FindBy looks a job up by code in the cap master list, SetJobMasterCap copies that
 * master's caps onto this instance, and getSoulKindName turns a soul item code into a
 * one-character weapon or art label.
 */
using System.Collections.Generic;

namespace Jalriren.VO {
	public class JobVO {

		public const int KIND_CUT = 1;
		public const int KIND_PIERCE = 2;
		public const int KIND_CRUSH = 3;
		public const int KIND_SHOOT = 4;
		public const int KIND_MAGIC = 5;
		public const int KIND_HEAL = 6;

		public int id;							
		public string name;						
		public int code;						
		public int level;						
		public string description;
		public string peculiar_passive_ability_name;	// 特殊パッシブのジョブ名
		public string peculiar_passive_ability_description;	// 特殊パッシブの詳細
		public int kind;
		public int hp;							
		public int mp;							
		public int strength;					
		public int dexterity;
		public int intellect;
		public int mind;
		public int agility;						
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
		public int total_cap;

		/// <summary>
		/// Per-stat caps; SetJobMasterCap fills all 23 of these fields, but not total_cap or the
		/// base stats.
		/// </summary>
		public int hp_cap;
		public int mp_cap;
		public int strength_cap;
		public int dexterity_cap;
		public int intellect_cap;
		public int agility_cap;
		public int mind_cap;
		public int offense_attr1_cap;
		public int offense_attr2_cap;
		public int offense_attr3_cap;
		public int offense_attr10_cap;
		public int offense_attr11_cap;
		public int offense_attr12_cap;
		public int offense_attr20_cap;
		public int offense_attr21_cap;
		public int defense_attr1_cap;
		public int defense_attr2_cap;
		public int defense_attr3_cap;
		public int defense_attr10_cap;
		public int defense_attr11_cap;
		public int defense_attr12_cap;
		public int defense_attr20_cap;
		public int defense_attr21_cap;

		/// <summary>
		/// Starts as an empty list, so it is not null unless reassigned.
		/// </summary>
		public List<PassiveStatusVO> passive_master = new List<PassiveStatusVO>();
		
		/// <summary>
		/// Linear search of jobCapMasters that returns the first job with the same code, or null if
		/// no entry matches.
		/// </summary>
		public static JobVO FindBy( int job_code ) {
			foreach( JobVO jobVO in Core.App.core.jobCapMasters ) {
				if( jobVO.code == job_code ){
					return jobVO;
				}
			}
			return null;
		}
		
		
		/// <summary>
		/// Looks up the master for this job's own code and copies its caps; when no master matches,
		/// the caps keep their current values, so code must be set before calling.
		/// </summary>
		public void SetJobMasterCap(){
			JobVO jobVO = FindBy( code );
			if( jobVO != null ) {
				hp_cap = jobVO.hp_cap;
				mp_cap = jobVO.mp_cap;
				strength_cap = jobVO.strength_cap;
				dexterity_cap = jobVO.dexterity_cap;
				intellect_cap = jobVO.intellect_cap;
				agility_cap = jobVO.agility_cap;
				mind_cap = jobVO.mind_cap;
				offense_attr1_cap = jobVO.offense_attr1_cap;
				offense_attr2_cap = jobVO.offense_attr2_cap;
				offense_attr3_cap = jobVO.offense_attr3_cap;
				offense_attr10_cap = jobVO.offense_attr10_cap;
				offense_attr11_cap = jobVO.offense_attr11_cap;
				offense_attr12_cap = jobVO.offense_attr12_cap;
				offense_attr20_cap = jobVO.offense_attr20_cap;
				offense_attr21_cap = jobVO.offense_attr21_cap;
				defense_attr1_cap = jobVO.defense_attr1_cap;
				defense_attr2_cap = jobVO.defense_attr2_cap;
				defense_attr3_cap = jobVO.defense_attr3_cap;
				defense_attr10_cap = jobVO.defense_attr10_cap;
				defense_attr11_cap = jobVO.defense_attr11_cap;
				defense_attr12_cap = jobVO.defense_attr12_cap;
				defense_attr20_cap = jobVO.defense_attr20_cap;
				defense_attr21_cap = jobVO.defense_attr21_cap;
			}
		}
		
		
		public int CalcAttributeDelta( UnitVO currentUnit, JobVO currentJob, string a_attr ) {
			return 0;
		}

		/// <summary>
		/// Compares the code against the six soul item codes in gameInfoVO in turn and returns an
		/// empty string when none match; each check runs independently, so if two configured codes
		/// were equal, the later label would win.
		/// </summary>
		public static string getSoulKindName( int soulCode ) {
			string soulName = string.Empty;

			if( soulCode == Core.App.core.gameInfoVO.sword_soul_item_code ) {
				soulName = "刀";
			}

			if( soulCode == Core.App.core.gameInfoVO.spear_soul_item_code ) {
				soulName = "槍";
			}

			if( soulCode == Core.App.core.gameInfoVO.axe_soul_item_code ) {
				soulName = "斧";
			}

			if( soulCode == Core.App.core.gameInfoVO.bow_soul_item_code ) {
				soulName = "弓";
			}

			if( soulCode == Core.App.core.gameInfoVO.magic_soul_item_code ) {
				soulName = "術";
			}

			if( soulCode == Core.App.core.gameInfoVO.heal_soul_item_code ) {
				soulName = "癒";
			}

			return soulName;
		}
	}
}
