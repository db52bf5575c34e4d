using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SwfMovieClip
{
	/// <summary>
	/// A movie clip drawn into the RawImage on its object.
	/// </summary>
	[RequireComponent(typeof(RawImage))]
	public class CanvasSwfMovieClip : SwfMovieClip
	{
		/// <summary>
		/// Places the clip at an anchored offset (its initial position).
		/// </summary>
		public void SetInitPos(Vector2 offset)
		{
			((RectTransform)transform).anchoredPosition = offset;
		}

		protected override void DrawFrame(Texture2D frame)
		{
			RawImage image = GetComponent<RawImage>();
			if (image == null)
			{
				return;
			}
			if (frame != null || image.texture == null)
			{
				image.texture = frame;
			}
		}
	}
}
