/*
 * Decides for each drag whether the gesture scrolls this list or belongs to a parent. On begin it
 * stores the pointer and scroll position. The first drag frame whose horizontal movement exceeds
 * its vertical movement switches to bubbling. Begin, drag and pointer-up then go to the nearest
 * ancestor handling each one, while other drags map vertical pixels onto the normalized scroll
 * position.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// A vertical ScrollRect inside a carousel: vertical drags scroll it, horizontal drags are passed on to the
	/// nearest parent that handles drags.
	/// </summary>
	public class EventBubblingScrollRect : ScrollRect, IBeginDragHandler, IDragHandler, IPointerUpHandler
	{
		[SerializeField]
		private float _scrollHeight = 400f;

		private bool _bubbling;
		private Vector3 _startMouse;
		private float _startPosition;

		public void OnBeginDrag(PointerEventData eventData)
		{
			_startMouse = Input.mousePosition;
			_startPosition = verticalNormalizedPosition;
			_bubbling = false;
		}

		public void OnDrag(PointerEventData eventData)
		{
			Vector3 delta = Input.mousePosition - _startMouse;
			// Once set, bubbling holds until OnPointerUp or the next OnBeginDrag, so a gesture
			// never returns to vertical scrolling.
			if (!_bubbling && Math.Abs(delta.x) > Math.Abs(delta.y))
			{
				// Hand the gesture to the parent from here on.
				_bubbling = true;
				IBeginDragHandler begin = FindParentHandler<IBeginDragHandler>();
				if (begin != null)
				{
					begin.OnBeginDrag(eventData);
				}
			}
			if (_bubbling)
			{
				IDragHandler drag = FindParentHandler<IDragHandler>();
				if (drag != null)
				{
					drag.OnDrag(eventData);
				}
				return;
			}
			// Worked example: with _scrollHeight 400, a start of 0.5 and a pointer moved up 100
			// pixels, the result is 0.5 - 0.25 = 0.25, clamped to the range 0 to 1.
			float position = _startPosition - delta.y / _scrollHeight;
			verticalNormalizedPosition = Math.Max(0f, Math.Min(1f, position));
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (!_bubbling)
			{
				return;
			}
			_bubbling = false;
			IPointerUpHandler up = FindParentHandler<IPointerUpHandler>();
			if (up != null)
			{
				up.OnPointerUp(eventData);
			}
		}

		private T FindParentHandler<T>() where T : class
		{
			// The search starts at the parent so this component's own handlers are skipped.
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				T handler = t.GetComponent<T>();
				if (handler != null)
				{
					return handler;
				}
			}
			return null;
		}
	}
}
