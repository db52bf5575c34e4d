using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalriren.UI
{
	/// <summary>
	/// A paged horizontal carousel: each child of content is one page. Moves are animated, a drag pages by
	/// the direction of the swipe, and every change of the current page is reported through onIndexChanged.
	/// </summary>
	public class CarouselRect : ScrollRect, IBeginDragHandler, IDragHandler, IPointerUpHandler
	{
		/// <summary>
		/// Width of one page.
		/// </summary>
		[SerializeField]
		private float _itemWidth = 640f;

		/// <summary>
		/// Pages per second of an animated move.
		/// </summary>
		[SerializeField]
		private float _moveSpeed = 4f;

		/// <summary>
		/// Raised with the new page whenever the current page changes.
		/// </summary>
		public event Action<int> onIndexChanged;

		private float _position;
		private int _targetIndex;
		private int _currentItemIndex;
		private bool _dragging;
		private float _dragStartX;
		private float _dragStartPosition;

		/// <summary>
		/// The page shown (the nearest one while moving).
		/// </summary>
		public int currentItemIndex
		{
			get { return _currentItemIndex; }
		}

		public int pageCount
		{
			get { return content.transform.childCount; }
		}

		public void MoveToOptionalIndex(int index)
		{
			_targetIndex = ClampIndex(index);
		}

		public void SlideToIndexPosition(int index)
		{
			_targetIndex = ClampIndex(index);
		}

		/// <summary>
		/// Jumps to the page at once; the change is reported before this returns.
		/// </summary>
		public void SetForceIndexPosition(int index)
		{
			_targetIndex = ClampIndex(index);
			_position = _targetIndex;
			ApplyPosition();
		}

		public void MoveToNext()
		{
			MoveToOptionalIndex(_targetIndex + 1);
		}

		public void MoveToFirst()
		{
			MoveToOptionalIndex(0);
		}

		public void MoveToLast()
		{
			MoveToOptionalIndex(pageCount - 1);
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			_dragging = true;
			_dragStartX = Input.mousePosition.x;
			_dragStartPosition = _position;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (!_dragging)
			{
				OnBeginDrag(eventData);
			}
			float dx = Input.mousePosition.x - _dragStartX;
			_position = Math.Max(0f, Math.Min(pageCount - 1, _dragStartPosition - dx / _itemWidth));
			ApplyPosition();
		}

		/// <summary>
		/// On release the carousel pages in the swipe's direction, or settles back on the nearest page.
		/// </summary>
		public void OnPointerUp(PointerEventData eventData)
		{
			if (!_dragging)
			{
				return;
			}
			_dragging = false;
			float moved = _position - _dragStartPosition;
			int start = (int)Math.Round(_dragStartPosition);
			if (moved > 0.1f)
			{
				_targetIndex = ClampIndex(start + 1);
			}
			else if (moved < -0.1f)
			{
				_targetIndex = ClampIndex(start - 1);
			}
			else
			{
				_targetIndex = ClampIndex(start);
			}
		}

		private void Update()
		{
			if (_dragging)
			{
				return;
			}
			_targetIndex = ClampIndex(_targetIndex);
			if (_position != _targetIndex)
			{
				float step = _moveSpeed * Time.deltaTime;
				float diff = _targetIndex - _position;
				_position = Math.Abs(diff) <= step ? _targetIndex : _position + Math.Sign(diff) * step;
				ApplyPosition();
			}
		}

		private int ClampIndex(int index)
		{
			return Math.Max(0, Math.Min(pageCount - 1, index));
		}

		private void ApplyPosition()
		{
			content.anchoredPosition = new Vector2(-_position * _itemWidth, content.anchoredPosition.y);
			int index = ClampIndex((int)Math.Round(_position));
			if (index != _currentItemIndex)
			{
				_currentItemIndex = index;
				if (onIndexChanged != null)
				{
					onIndexChanged(index);
				}
			}
		}
	}
}
