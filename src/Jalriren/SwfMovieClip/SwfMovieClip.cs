using System;
using UnityEngine;

namespace Jalriren.SwfMovieClip
{
	/// <summary>
	/// The timeline of a movie clip: plays the frames of a label at the asset's frame rate, looping or once;
	/// a play that runs to its end stops on the last frame and reports it through onComplete.
	/// </summary>
	public abstract class SwfMovieClip : MonoBehaviour
	{
		protected MovieClipAsset _asset;

		private string _currentLabel;
		private int _startFrame;
		private int _frameCount;
		private float _time;
		private bool _loop;
		private bool _playing;
		private Action _onComplete;

		public string currentLabel
		{
			get { return _currentLabel; }
		}

		/// <summary>
		/// The frame shown, counted from the label's start.
		/// </summary>
		public int currentFrame { get; private set; }

		public bool isPlaying
		{
			get { return _playing; }
		}

		public float frameRate
		{
			get { return _asset != null && _asset.frameRate > 0f ? _asset.frameRate : 24f; }
		}

		/// <summary>
		/// Loads the frames of an asset; called again when the clip is reused.
		/// </summary>
		public virtual void Initialize(MovieClipAsset asset)
		{
			_asset = asset;
			_currentLabel = null;
			_playing = false;
			_onComplete = null;
		}

		public virtual void GotoAndPlay(string label, bool loop = true, Action onComplete = null)
		{
			_currentLabel = label;
			if (_asset != null)
			{
				_asset.GetLabelRange(label, out _startFrame, out _frameCount);
			}
			else
			{
				_startFrame = -1;
				_frameCount = MovieClipAsset.DEFAULT_LABEL_FRAMES;
			}
			_loop = loop;
			_onComplete = onComplete;
			_time = 0f;
			_playing = true;
			ShowFrame(0);
		}

		/// <summary>
		/// Stops on the frame shown; a pending onComplete is dropped.
		/// </summary>
		public virtual void Stop()
		{
			_playing = false;
			_onComplete = null;
		}

		protected virtual void Update()
		{
			if (!_playing)
			{
				return;
			}
			_time += Time.deltaTime;
			int frame = (int)(_time * frameRate);
			if (frame < _frameCount)
			{
				ShowFrame(frame);
				return;
			}
			if (_loop)
			{
				_time %= _frameCount / frameRate;
				ShowFrame((int)(_time * frameRate) % _frameCount);
				return;
			}
			ShowFrame(_frameCount - 1);
			_playing = false;
			Action onComplete = _onComplete;
			_onComplete = null;
			if (onComplete != null)
			{
				onComplete();
			}
		}

		private void ShowFrame(int frame)
		{
			currentFrame = frame;
			DrawFrame(_asset == null || _startFrame < 0 ? null : _asset.GetFrame(_startFrame + frame));
		}

		/// <summary>
		/// Shows one frame's image (null for a frame the asset does not hold).
		/// </summary>
		protected abstract void DrawFrame(Texture2D frame);
	}
}
