namespace Jalriren.Sound
{
	/// <summary>
	/// Jingles (short tunes): a new one stops the one before.
	/// </summary>
	public class JinglePlayer : SoundPlayer
	{
		public override Sound Play(string name)
		{
			if (IsLoaded(name))
			{
				StopAll();
			}
			return base.Play(name);
		}
	}
}
