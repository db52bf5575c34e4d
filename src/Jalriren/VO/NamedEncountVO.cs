/*
 * Plain data for one encounter: battle id, member count, owner name, experience and enemy unit.
 */
using LitJson;
using UnityEngine;

namespace Jalriren.VO
{
	public class NamedEncountVO
	{
		public int id;
		public int battle_id;
		public int member_count;
		public string owner_name;
		public int exp;
		public EnemyUnitVO enemyUnitVO;
	}
}
