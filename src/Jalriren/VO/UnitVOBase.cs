namespace Jalriren.VO
{
	/// <summary>
	/// What allies (UnitVO) and enemies (EnemyUnitVO) share in a battle: identity, slot and life.
	/// </summary>
	public class UnitVOBase
	{
		public int id;
		public string name;
		public int battle_index;		// 戦闘中の配置番号
		public bool alive = true;
		public bool targeted;			// ターゲット選択中
		public int battle_real_hp;		// 戦闘中の現在HP
	}
}
