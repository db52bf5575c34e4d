namespace Jalriren.VO
{
	/// <summary>
	/// A unit's status table (HP, MP, abilities, attack and defence per attribute); also used for
	/// the differences of a level-up.
	/// </summary>
	public class DetailStatusesVO
	{
		public int max_hp, max_mp;
		public int strength, dexterity, intellect, mind, agility;
		public int offense_attr1, offense_attr2, offense_attr3, offense_attr10;
		public int offense_attr11, offense_attr12, offense_attr20, offense_attr21;
		public int defense_attr1, defense_attr2, defense_attr3, defense_attr10;
		public int defense_attr11, defense_attr12, defense_attr20, defense_attr21;

		/// <summary>
		/// The current statuses of a unit (its max and total values).
		/// </summary>
		public static DetailStatusesVO BuildDetailStatusesVOFromUnitVO(UnitVO unitVO)
		{
			DetailStatusesVO vo = new DetailStatusesVO();
			vo.max_hp = unitVO.max_hp;
			vo.max_mp = unitVO.max_mp;
			vo.strength = unitVO.total_strength;
			vo.dexterity = unitVO.total_dexterity;
			vo.intellect = unitVO.total_intellect;
			vo.mind = unitVO.total_mind;
			vo.agility = unitVO.total_agility;
			vo.offense_attr1 = unitVO.total_offense_attr1;
			vo.offense_attr2 = unitVO.total_offense_attr2;
			vo.offense_attr3 = unitVO.total_offense_attr3;
			vo.offense_attr10 = unitVO.total_offense_attr10;
			vo.offense_attr11 = unitVO.total_offense_attr11;
			vo.offense_attr12 = unitVO.total_offense_attr12;
			vo.offense_attr20 = unitVO.total_offense_attr20;
			vo.offense_attr21 = unitVO.total_offense_attr21;
			vo.defense_attr1 = unitVO.total_defense_attr1;
			vo.defense_attr2 = unitVO.total_defense_attr2;
			vo.defense_attr3 = unitVO.total_defense_attr3;
			vo.defense_attr10 = unitVO.total_defense_attr10;
			vo.defense_attr11 = unitVO.total_defense_attr11;
			vo.defense_attr12 = unitVO.total_defense_attr12;
			vo.defense_attr20 = unitVO.total_defense_attr20;
			vo.defense_attr21 = unitVO.total_defense_attr21;
			return vo;
		}
	}
}
