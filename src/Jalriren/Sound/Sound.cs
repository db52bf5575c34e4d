using UnityEngine;

namespace Jalriren.Sound
{
	/// <summary>
	/// Handle of one playing sound; its player advances its volume, pause and fade. Compared by reference.
	/// </summary>
	public class Sound
	{
		public string name { get; private set; }
		public AudioClip clip { get; private set; }
		public bool loop { get; private set; }
		public float volume { get; internal set; }
		public bool isPaused { get; internal set; }
		public bool isPlaying { get; internal set; }
		/// <summary>Play position in seconds; it stands still while paused.</summary>
		public float time { get; internal set; }

		float _fadeFrom;
		float _fadeTo;
		float _fadeDuration;
		float _fadeElapsed;
		bool _stopAfterFade;

		public Sound(string name, AudioClip clip, bool loop)
		{
			this.name = name;
			this.clip = clip;
			this.loop = loop;
			volume = 1f;
			isPlaying = true;
		}

		public bool isFading
		{
			get { return _fadeDuration > 0f; }
		}

		/// <summary>
		/// Moves the volume to `to` over duration seconds; with stopAfter the sound stops at the end.
		/// </summary>
		public void Fade(float from, float to, float duration, bool stopAfter)
		{
			volume = from;
			_fadeFrom = from;
			_fadeTo = to;
			_fadeElapsed = 0f;
			_fadeDuration = duration;
			_stopAfterFade = stopAfter;
			if (duration <= 0f)
			{
				FinishFade();
			}
		}

		public void Stop()
		{
			isPlaying = false;
			_fadeDuration = 0f;
		}

		/// <summary>
		/// Per frame: advances the play position and the fade.
		/// </summary>
		internal void Advance(float deltaTime)
		{
			if (!isPlaying || isPaused)
			{
				return;
			}
			time += deltaTime;
			if (_fadeDuration > 0f)
			{
				_fadeElapsed += deltaTime;
				if (_fadeElapsed >= _fadeDuration)
				{
					FinishFade();
				}
				else
				{
					volume = _fadeFrom + (_fadeTo - _fadeFrom) * (_fadeElapsed / _fadeDuration);
				}
			}
		}

		void FinishFade()
		{
			volume = _fadeTo;
			_fadeDuration = 0f;
			if (_stopAfterFade)
			{
				isPlaying = false;
			}
		}
	}
}
