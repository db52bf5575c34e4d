namespace Jalriren.Sound
{
	/// <summary>
	/// ジングル（短い曲）：鳴らす前に前のジングルを止める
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
