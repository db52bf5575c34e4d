namespace Jalriren.VO
{
	/// <summary>
	/// An item the party may use on the solo field; num drops as it is used.
	/// </summary>
	public class SoloBattlePlayerItemVO
	{
		public int code;
		public string name;
		public int num;
		public int item_type;
		public int hp;		// 回復HP
		public int mp;		// 回復MP
	}
}
