using System;
using Jalriren.Core;

namespace Jalriren.SwfMovieClip
{
	/// <summary>
	/// An effect: one motion, played with its sound effect.
	/// </summary>
	public class EffectMovieClip : CanvasSwfMovieClip
	{
		public const string MotionLabel = "effect";

		private string _seName;

		public void SetSEName(string seName)
		{
			_seName = seName;
		}

		public override void GotoAndPlay(string label, bool loop = true, Action onComplete = null)
		{
			base.GotoAndPlay(label, loop, onComplete);
			if (!string.IsNullOrEmpty(_seName))
			{
				SoundManager.Instance.sePlayer.Play(_seName);
			}
		}
	}
}
