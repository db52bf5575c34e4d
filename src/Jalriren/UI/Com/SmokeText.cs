using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI.Com
{
	/// <summary>
	/// A message that pops up and fades out like smoke, then calls onFinished.
	/// </summary>
	public class SmokeText : MonoBehaviour
	{
		[SerializeField]
		private Text _text;
		[SerializeField]
		private float _showSeconds = 1f;
		[SerializeField]
		private float _fadeSeconds = 0.5f;

		private Coroutine _running;

		/// <summary>
		/// Shows the text; with fadeOut it then fades away and hides, else it stays until the next Show.
		/// </summary>
		public void Show(string text, Action onFinished, bool fadeOut)
		{
			if (_running != null)
			{
				StopCoroutine(_running);
			}
			_text.text = text;
			_text.gameObject.SetActive(true);
			SetAlpha(1f);
			_running = StartCoroutine(Play(onFinished, fadeOut));
		}

		private IEnumerator Play(Action onFinished, bool fadeOut)
		{
			yield return new WaitForSeconds(_showSeconds);
			if (fadeOut)
			{
				float t = 0f;
				while (t < _fadeSeconds)
				{
					t += Time.deltaTime;
					SetAlpha(1f - Math.Min(1f, t / _fadeSeconds));
					yield return null;
				}
				_text.gameObject.SetActive(false);
			}
			_running = null;
			if (onFinished != null)
			{
				onFinished();
			}
		}

		private void SetAlpha(float alpha)
		{
			Color color = _text.color;
			color.a = alpha;
			_text.color = color;
		}
	}
}
