/*
 * Fades a screen's CanvasGroup alpha from 0 to 1 on Enter and from 1 to 0 on Quit over 0.2
 * seconds, then runs the callback. Without animation, or when the component is disabled or its
 * object inactive, alpha jumps to the end value and the callback runs at once. Starting a new fade
 * stops the running one, and the stopped fade's callback never runs.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Jalriren.SceneController
{
	/// <summary>
	/// A screen's enter and leave transition: fades the scene's CanvasGroup, then calls back.
	/// </summary>
	public class SceneTransition : MonoBehaviour
	{
		public const float duration = 0.2f;

		CanvasGroup _canvasGroup;

		void Awake()
		{
			_canvasGroup = GetComponent<CanvasGroup>();
			if (_canvasGroup == null)
			{
				_canvasGroup = gameObject.AddComponent<CanvasGroup>();
			}
		}

		public void Enter(bool useAnimation, Action onComplete = null)
		{
			Play(0f, 1f, useAnimation, onComplete);
		}

		public void Quit(bool useAnimation, Action onComplete = null)
		{
			Play(1f, 0f, useAnimation, onComplete);
		}

		void Play(float from, float to, bool useAnimation, Action onComplete)
		{
			StopAllFades();
			// A coroutine cannot run on an inactive object, so these cases finish synchronously.
			if (!useAnimation || !enabled || !gameObject.activeInHierarchy)
			{
				SetAlpha(to);
				if (onComplete != null)
				{
					onComplete();
				}
				return;
			}
			_fade = StartCoroutine(Fade(from, to, onComplete));
		}

		Coroutine _fade;

		void StopAllFades()
		{
			if (_fade != null)
			{
				StopCoroutine(_fade);
				_fade = null;
			}
		}

		IEnumerator Fade(float from, float to, Action onComplete)
		{
			float elapsed = 0f;
			SetAlpha(from);
			while (elapsed < duration)
			{
				yield return null;
				elapsed += Time.deltaTime;
				// Math.Min clamps the last frame so alpha ends exactly at the target. Example:
				// with 0.15 s elapsed and a 0.1 s step, 0.25 / 0.2 is 1.25, which is cut to 1.
				SetAlpha(from + (to - from) * Math.Min(1f, elapsed / duration));
			}
			_fade = null;
			if (onComplete != null)
			{
				onComplete();
			}
		}

		void SetAlpha(float alpha)
		{
			if (_canvasGroup != null)
			{
				_canvasGroup.alpha = alpha;
			}
		}
	}
}
