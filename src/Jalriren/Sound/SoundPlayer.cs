using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jalriren.Sound
{
	/// <summary>
	/// 読み込んだクリップを名前で持ち、再生中の音（Sound）を進めるプレイヤーの基底
	/// </summary>
	public abstract class SoundPlayer : MonoBehaviour
	{
		protected readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
		protected readonly List<Sound> _sounds = new List<Sound>();

		/// <summary>ループ再生するか（BGM のみ）</summary>
		protected virtual bool loop
		{
			get { return false; }
		}

		/// <summary>再生中（一時停止中を含む）の音</summary>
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
		/// 名前の音を再生する。読み込まれていなければ null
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

		public void Stop(string name)
		{
			foreach (var sound in _sounds.Where(s => s.name == name))
			{
				sound.Stop();
			}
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
				// ループしない音はクリップの長さで終わる（長さの分からないクリップは SE で1秒とする）
				if (!sound.loop && sound.time >= 1f)
				{
					sound.Stop();
				}
			}
			_sounds.RemoveAll(s => !s.isPlaying);
		}
	}
}
