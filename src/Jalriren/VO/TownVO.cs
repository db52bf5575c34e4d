namespace Jalriren.VO
{
	/// <summary>
	/// A town of the old field data (FieldVO).
	/// </summary>
	public class TownVO
	{
	}
}
