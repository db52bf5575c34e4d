namespace Jalriren.SwfMovieClip
{
	/// <summary>
	/// The heroine's chip (her win motion is labelled per job, "win_f_" + job_code).
	/// </summary>
	public class HeroineMovieClip : UnitMovieClip
	{
	}
}
