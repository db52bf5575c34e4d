/*
 * Makes a UI element follow the pointer within its parent RectTransform. A pointer-down runs the
 * subclass hook and attaches the icon. While attached, Update moves the icon each frame the left
 * mouse button is held; on the first such frame it fires the start callback and plays a scale
 * bounce, and on release it fires the end callback and detaches. Each move adds the pointer's
 * offset from the baseline recorded by SetUIPosFromScreenPos to the panel position recorded there.
 * ShrinkAndDestroy scales the object to zero and then destroys it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Jalriren.UI
{
	public class DragIcon : MonoBehaviour, IPointerDownHandler
	{
		#region PrivateVariables

		/// <summary>
		/// Pointer and panel positions in the parent's local space, captured by
		/// SetUIPosFromScreenPos; every later move is measured from them.
		/// </summary>
		private Vector2 _originalLocalPointerPosition;
		private Vector3 _originalPanelLocalPosition;
		private RectTransform _parentRectTransform;
		private RectTransform parentRectTransform
		{
			get
			{
				if(_parentRectTransform == null)
				{
					_parentRectTransform = this.transform.parent as RectTransform;
				}
				return _parentRectTransform;
			}
		}
		private RectTransform _rectTransform;
		private RectTransform rectTransform
		{
			get
			{
				if(_rectTransform == null)
				{
					_rectTransform = this.transform as RectTransform;
				}
				return _rectTransform;
			}
		}

		private Action _onEndDragCallBack;
		private Action _onStartDragCallBack;
		private GoTweenChain _chain;
		private GoTweenChain chain
		{
			get
			{
				if(_chain == null)
				{
					// Built on first use: the scale goes to 1.3, then 1, then 1.1, then back to 1,
					// each step lasting 0.1.
					_chain = new GoTweenChain();
					_chain.append(transform.scaleTo(0.1f, 1.3f));
					_chain.append(transform.scaleTo(0.1f, 1f));
					_chain.append(transform.scaleTo(0.1f, 1.1f));
					_chain.append(transform.scaleTo(0.1f, 1.0f));
					// Destroys and clears itself when finished, so the next access builds a fresh
					// chain for the next drag.
					_chain.setOnCompleteHandler((tween) =>
					{
						_chain.destroy();
						_chain = null;
					});
				}
				return _chain;
			}
		}
		private bool _attached = false;
		public bool attached { get { return _attached; } }
		private bool _onStartFuncCalled = false;

		#endregion

		public void Initialize(Action onStartDragCallBack, Action onEndDragCallBack, bool attached)
		{
			_onEndDragCallBack = onEndDragCallBack;
			_onStartDragCallBack = onStartDragCallBack;
			// Passing true attaches the icon without a pointer-down; if the button is already up,
			// the next Update fires the end callback at once.
			_attached = attached;
		}

		private void Update()
		{
			if(!_attached) return;

			if(Input.GetMouseButton(0))
			{
				ConvertScreenToUIPosition(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
				if(!_onStartFuncCalled)
				{
					_onStartFuncCalled = true;
					if(_onStartDragCallBack != null) _onStartDragCallBack();
					chain.play();
				}
			}
			else
			{
				if(_onEndDragCallBack != null) _onEndDragCallBack();
				_attached = false;
				_onStartFuncCalled = false;
			}
		}

		public void SetUIPosFromScreenPos(Vector2 screenPos)
		{
			ConvertScreenToUIPosition(screenPos);
			// The baseline is recorded after the move, so later pointer positions are measured
			// from this spot.
			_originalPanelLocalPosition = rectTransform.localPosition;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, screenPos, Camera.main, out _originalLocalPointerPosition);
		}

		public void ShrinkAndDestroy()
		{
			(this.transform as RectTransform).pivot = new Vector2(0.5f, 0.5f);
			// A running bounce is completed first, so the shrink starts from the chain's final
			// scale of 1.
			if(_chain != null)
			{
				_chain.complete();
				_chain.destroy();
				_chain = null;
			}
			this.transform.scaleTo(0.1f, 0f).setOnCompleteHandler((tween2) =>
			{
				Dispose();
			});
		}

		public void ConvertScreenToUIPosition(Vector2 screenPosition)
		{
			Vector2 localPointerPosition;
			if(RectTransformUtility.ScreenPointToLocalPointInRectangle(
				parentRectTransform, screenPosition, Camera.main, out localPointerPosition))
			{
				// Example: with a baseline pointer of (10, 0) and a panel at (100, 50), a pointer
				// now at (30, 5) puts the panel at (120, 55). If the conversion fails, the icon
				// stays where it is.
				Vector3 offsetToOriginalPanelPosition = (Vector3) localPointerPosition - (Vector3) _originalLocalPointerPosition;
				rectTransform.localPosition = _originalPanelLocalPosition + offsetToOriginalPanelPosition;
			}
		}

		#region Method

		public void OnPointerDown(PointerEventData eventData)
		{
			OnPointerDownInternal();
			_attached = true;
		}

		#endregion

		#region PrivateMethod

		private void Dispose()
		{
			if(_chain != null)
			{
				_chain.destroy();
				_chain = null;
			}
			Destroy(gameObject);
		}

		#endregion

		#region ProtectedMethod

		protected virtual void OnPointerDownInternal() {}

		#endregion
	}
}
