namespace Jalriren.VO
{
	/// <summary>
	/// One name of the ability name lists of GameInfoVO (magic, skill and passive names).
	/// </summary>
	public class AbilityNameMasterVO
	{
		public int kind;
		public string name;
	}
}
