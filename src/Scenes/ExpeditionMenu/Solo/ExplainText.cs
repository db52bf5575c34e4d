using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.ExpeditionMenu.Solo
{
	/// <summary>
	/// A ticker: the text runs from the right edge to the left and starts over until stopped.
	/// </summary>
	public class ExplainText : MonoBehaviour
	{
		[SerializeField]
		private Text _text;
		[SerializeField]
		private float _width = 640f;
		[SerializeField]
		private float _speed = 80f;

		private Coroutine _ticker;

		public void Ticker(string text)
		{
			StopTicker();
			_text.text = text;
			_text.gameObject.SetActive(true);
			_ticker = StartCoroutine(Run());
		}

		public void StopTicker()
		{
			if (_ticker != null)
			{
				StopCoroutine(_ticker);
				_ticker = null;
			}
			_text.gameObject.SetActive(false);
		}

		private IEnumerator Run()
		{
			RectTransform rt = (RectTransform)_text.transform;
			while (true)
			{
				float x = _width;
				// Roughly one em per character is enough to let the whole line pass.
				float end = -_text.text.Length * 24f;
				while (x > end)
				{
					x -= _speed * Time.deltaTime;
					rt.anchoredPosition = new Vector2(x, rt.anchoredPosition.y);
					yield return null;
				}
			}
		}
	}
}
