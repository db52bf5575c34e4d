/*
 * A press starts a coroutine that adds up frame time. Once the time reaches _holdSeconds, it marks
 * the tap as long and fires both callbacks with the pointer position. Release stops any waiting
 * coroutine and fires onRelease only when the long tap already fired.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalriren.UI
{
	/// <summary>
	/// Detects a press held for _holdSeconds: onLongTap and onLongTapScreenPos fire once at that moment,
	/// onRelease when the press then ends.
	/// </summary>
	public class LongTap : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField]
		private float _holdSeconds = 0.5f;

		public Action onLongTap;
		public Action<float, float> onLongTapScreenPos;
		public Action onRelease;

		private Coroutine _waiting;
		private bool _longTapped;

		public void OnPointerDown(PointerEventData eventData)
		{
			_longTapped = false;
			// A new press stops the previous wait so two holds never overlap.
			if (_waiting != null)
			{
				StopCoroutine(_waiting);
			}
			_waiting = StartCoroutine(WaitForHold());
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (_waiting != null)
			{
				StopCoroutine(_waiting);
				_waiting = null;
			}
			if (_longTapped)
			{
				_longTapped = false;
				if (onRelease != null)
				{
					onRelease();
				}
			}
		}

		private IEnumerator WaitForHold()
		{
			float held = 0f;
			// Time is added after each frame, so at 60 fps a 0.5-second hold takes about 30
			// frames.
			while (held < _holdSeconds)
			{
				yield return null;
				held += Time.deltaTime;
			}
			// Cleared so that OnPointerUp does not try to stop a finished coroutine.
			_waiting = null;
			_longTapped = true;
			Vector3 position = Input.mousePosition;
			if (onLongTap != null)
			{
				onLongTap();
			}
			if (onLongTapScreenPos != null)
			{
				onLongTapScreenPos(position.x, position.y);
			}
		}
	}
}
