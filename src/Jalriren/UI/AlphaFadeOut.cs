using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// Shows the Graphic on this object at full alpha, holds it, then fades it to 0.
	/// </summary>
	public class AlphaFadeOut : MonoBehaviour
	{
		[SerializeField]
		private float _holdSeconds = 1f;
		[SerializeField]
		private float _fadeSeconds = 0.5f;

		private Coroutine _tween;

		public void PlayFadeOut()
		{
			if (_tween != null)
			{
				StopCoroutine(_tween);
			}
			SetAlpha(1f);
			_tween = StartCoroutine(FadeOut());
		}

		/// <summary>
		/// Ends the fade at once, leaving the message hidden.
		/// </summary>
		public void ForceCompleteAlphaFadeOutTween()
		{
			if (_tween != null)
			{
				StopCoroutine(_tween);
				_tween = null;
			}
			SetAlpha(0f);
		}

		private IEnumerator FadeOut()
		{
			yield return new WaitForSeconds(_holdSeconds);
			float t = 0f;
			while (t < _fadeSeconds)
			{
				t += Time.deltaTime;
				SetAlpha(1f - System.Math.Min(1f, t / _fadeSeconds));
				yield return null;
			}
			_tween = null;
		}

		private void SetAlpha(float alpha)
		{
			Graphic graphic = GetComponent<Graphic>();
			if (graphic == null)
			{
				return;
			}
			Color color = graphic.color;
			color.a = alpha;
			graphic.color = color;
		}
	}
}
