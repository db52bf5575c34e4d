namespace Jalriren.Sound
{
	/// <summary>
	/// BGM: one track at a time. The same track already playing returns its handle; another track stops it.
	/// </summary>
	public class BGMPlayer : SoundPlayer
	{
		protected override bool loop
		{
			get { return true; }
		}

		public override Sound Play(string name)
		{
			var playing = Find(name);
			if (playing != null && playing.isPlaying)
			{
				playing.isPaused = false;
				return playing;
			}
			if (!IsLoaded(name))
			{
				return base.Play(name);
			}
			StopAll();
			return base.Play(name);
		}

		public void Pause(string name)
		{
			_sounds.FindAll(s => s.name == name).ForEach(s => s.isPaused = true);
		}

		public void UnPause(string name)
		{
			_sounds.FindAll(s => s.name == name).ForEach(s => s.isPaused = false);
		}
	}
}
