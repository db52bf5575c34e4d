using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalriren.UI
{
	/// <summary>
	/// Horizontal swipe detector: a press released at least _minDistance to the left or right of where it
	/// started raises onSwipeLeft or onSwipeRight.
	/// </summary>
	public class Swipe : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField]
		private float _minDistance = 80f;

		public Action onSwipeLeft;
		public Action onSwipeRight;

		private Vector3 _start;

		public void OnPointerDown(PointerEventData eventData)
		{
			_start = Input.mousePosition;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			Vector3 delta = Input.mousePosition - _start;
			if (Math.Abs(delta.x) < _minDistance || Math.Abs(delta.x) < Math.Abs(delta.y))
			{
				return;
			}
			Action action = delta.x < 0 ? onSwipeLeft : onSwipeRight;
			if (action != null)
			{
				action();
			}
		}
	}
}
