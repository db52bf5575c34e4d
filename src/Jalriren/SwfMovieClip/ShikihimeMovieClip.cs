namespace Jalriren.SwfMovieClip
{
	/// <summary>
	/// A shikihime's chip.
	/// </summary>
	public class ShikihimeMovieClip : UnitMovieClip
	{
	}
}
