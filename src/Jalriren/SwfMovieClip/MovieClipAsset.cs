using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalriren.SwfMovieClip
{
	/// <summary>
	/// The frames and labels of one exported movie (on the chip prefab of an asset bundle). A label names a
	/// run of frames; a label the asset does not list plays DEFAULT_LABEL_FRAMES blank frames.
	/// </summary>
	public class MovieClipAsset : MonoBehaviour
	{
		public const int DEFAULT_LABEL_FRAMES = 24;

		[Serializable]
		public class FrameLabel
		{
			public string name;
			public int startFrame;
			public int frameCount;
		}

		public float frameRate = 24f;
		public Texture2D[] frames = new Texture2D[0];
		public List<FrameLabel> labels = new List<FrameLabel>();

		/// <summary>
		/// The first frame and the length of a label.
		/// </summary>
		public void GetLabelRange(string label, out int startFrame, out int frameCount)
		{
			FrameLabel found = labels == null ? null : labels.Find(l => l.name == label);
			if (found == null || found.frameCount <= 0)
			{
				startFrame = -1;
				frameCount = DEFAULT_LABEL_FRAMES;
				return;
			}
			startFrame = found.startFrame;
			frameCount = found.frameCount;
		}

		public Texture2D GetFrame(int frame)
		{
			if (frames == null || frame < 0 || frame >= frames.Length)
			{
				return null;
			}
			return frames[frame];
		}
	}
}
