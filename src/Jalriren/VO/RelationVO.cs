namespace Jalriren.VO
{
	/// <summary>
	/// Relation between two units, shown beside a unit's info; no screen fills it yet.
	/// </summary>
	public class RelationVO
	{
	}
}
