using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jalriren.Sound
{
	/// <summary>
	/// Base of the players: loaded clips by name, and the playing sounds it advances.
	/// </summary>
	public abstract class SoundPlayer : MonoBehaviour
	{
		protected readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
		protected readonly List<Sound> _sounds = new List<Sound>();

		/// <summary>Whether the sounds loop (BGM only).</summary>
		protected virtual bool loop
		{
			get { return false; }
		}

		/// <summary>The sounds playing, paused ones included.</summary>
		public IEnumerable<Sound> sounds
		{
			get { return _sounds; }
		}

		public bool IsLoaded(string name)
		{
			return name != null && _clips.ContainsKey(name);
		}

		public void AddClip(string name, AudioClip clip)
		{
			_clips[name] = clip;
		}

		public Sound Find(string name)
		{
			return _sounds.FirstOrDefault(s => s.name == name);
		}

		/// <summary>
		/// Plays the named sound; null when it is not loaded.
		/// </summary>
		public virtual Sound Play(string name)
		{
			AudioClip clip;
			if (name == null || !_clips.TryGetValue(name, out clip))
			{
				Debug.LogWarning("[" + GetType().Name + "] not loaded: " + name);
				return null;
			}
			var sound = new Sound(name, clip, loop);
			_sounds.Add(sound);
			Debug.Log("[" + GetType().Name + "] Play " + name);
			return sound;
		}

		public Sound FadeIn(string name, float duration)
		{
			var sound = Play(name);
			if (sound != null)
			{
				sound.Fade(0f, 1f, duration, false);
			}
			return sound;
		}

		public void StopAll()
		{
			foreach (var sound in _sounds)
			{
				sound.Stop();
			}
			_sounds.Clear();
		}

		public void PauseAll()
		{
			_sounds.ForEach(s => s.isPaused = true);
		}

		public void UnPauseAll()
		{
			_sounds.ForEach(s => s.isPaused = false);
		}

		public void FadeOutAll(float duration)
		{
			foreach (var sound in _sounds)
			{
				sound.Fade(sound.volume, 0f, duration, true);
			}
		}

		protected virtual void Update()
		{
			foreach (var sound in _sounds.ToArray())
			{
				sound.Advance(Time.deltaTime);
				// A sound that does not loop ends after its clip; clips carry no length here, so one second is used.
				if (!sound.loop && sound.time >= 1f)
				{
					sound.Stop();
				}
			}
			_sounds.RemoveAll(s => !s.isPlaying);
		}
	}
}
