using UnityEngine;

namespace Jalriren.Sound
{
	/// <summary>
	/// 再生中の音ひとつのハンドル。プレイヤーが音量・一時停止・フェードを進める。参照で比較される。
	/// </summary>
	public class Sound
	{
		public string name { get; private set; }
		public AudioClip clip { get; private set; }
		public bool loop { get; private set; }
		public float volume { get; internal set; }
		public bool isPaused { get; internal set; }
		public bool isPlaying { get; internal set; }
		/// <summary>再生位置（秒）。一時停止中は進まない</summary>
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
		/// 音量を duration 秒かけて to まで変える。stopAfter なら終わりで停止する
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
		/// 毎フレームの進行：再生位置とフェードを進める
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
