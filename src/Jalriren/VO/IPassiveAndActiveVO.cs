namespace Jalriren.VO
{
	/// <summary>
	/// Shared face of active abilities, passive abilities and passive statuses: their level and code.
	/// </summary>
	public interface IPassiveAndActiveVO
	{
		int GetLevel();
		int GetCode();
	}
}
