using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// Blinks the Graphic on this object while enabled: full alpha, then transparent, every sec seconds.
	/// </summary>
	public class BlinkGraphic : MonoBehaviour
	{
		/// <summary>
		/// Length of one blink.
		/// </summary>
		public float sec = 0.5f;

		private Graphic _graphic;

		private void Update()
		{
			if (_graphic == null)
			{
				_graphic = GetComponent<Graphic>();
				if (_graphic == null)
				{
					return;
				}
			}
			float phase = sec <= 0f ? 0f : (Time.time % (sec * 2f)) / sec;
			Color color = _graphic.color;
			color.a = phase < 1f ? 1f - phase : phase - 1f;
			_graphic.color = color;
		}
	}
}
