/*
 * Moves a UI element with the mouse using UniRx streams. A begin-drag event from the added
 * trigger, or a direct StartDrag call, records the start position and the event camera, raises
 * onStartDrag and snaps the element under the pointer. One subscription then follows every
 * mouse-position change, and another waits for the left button to go up and ends the drag.
 * OnDragEnd and Cancel both run LocalDispose, which clears the flag, disposes both subscriptions
 * and forgets the start position and camera.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;

namespace Jalriren.UI
{
	/// <summary>
	/// Drag
	/// - UI Eventを使用してドラックを行う
	/// </summary>
	[DisallowMultipleComponent]
	public class Draggable : MonoBehaviour
	{
		// IDragHandlerでは操作感が良くなかったので、UniRxから拝借して改造
		// 1. StartDragでドラックを開始する
		// 2. マウスの移動を追跡する
		// 3. マウスアップでドラックを終了する

		#region Events

		public event Action<Vector2> onStartDrag = (Vector2 a) => {};
		/// <summary>
		/// Each event starts with an empty handler, so raising it needs no null check.
		/// </summary>
		public event Action<Vector2> onDragging = (Vector2 a) => {};
		public event Action<Vector2> onEndDrag = (Vector2 a) => {};

		#endregion

		#region PrivateFields

		// ドラッグするやつの指定。デフォルトは自分自身。
		public RectTransform _knob = null;

		// 自身のRectTransform
		private RectTransform _rectTransform = null;

		// ドラッグ中flag
		private bool _dragging = false;

		// マウス位置座標変換用のカメラ。
		// ドラッグを開始したCanvasのカメラが入る。
		private Camera _eventCamera = null;

		// ドラッグ開始位置
		private Vector3? _dragStartPosition = null;

		// UniRxのSubscription
		private IDisposable _draggingSubscription = null;
		private IDisposable _endDragSubscription = null;

		#endregion

		#region PublicProperty

		/// <summary>
		/// Falls back to this element itself, which makes the drag offset in
		/// GetPositionFromScreenPoint zero.
		/// </summary>
		private RectTransform knob
		{
			get { return _knob ?? (_knob = rectTransform); }
		}
	
		private RectTransform rectTransform
		{
			get { return _rectTransform ?? (_rectTransform = transform as RectTransform); }
		}

		public bool dragging { get { return _dragging; } }

		#endregion

		#region Awake & Update

		private void Awake()
		{
			this.gameObject.AddComponent<ObservableBeginDragTrigger>()
				.OnBeginDragAsObservable()
				.Subscribe(eventData =>
				{
					StartDrag(eventData.pressEventCamera);
				});

			// このコンポーネントもついていないとドラック時勝手にサスペンドされてしまいます
			this.gameObject.AddComponent<ObservableDragTrigger>();
		}

		#endregion

		#region PublicMethod

		public void StartDrag(Camera eventCamera)
		{
			// 既にドラッグ中の場合、またはマウスボタンを押下していない場合には処理を中止する
			if(!Input.GetMouseButton(0) || dragging == true)
			{
				return;
			}
			
			// Canvasのカメラを保持する
			_eventCamera = eventCamera;

			// 開始位置を保持しておく
			_dragStartPosition = rectTransform.anchoredPosition3D;

			// ドラッグ開始通知
			_dragging = true;
			OnDragStart(Input.mousePosition);

			// An onStartDrag handler may call Cancel, which clears the flag; in that case no
			// tracking streams are created.
			if(dragging != true) return;

			Vector2 oldMousePosition = Vector2.zero;

			// 以下はUniRxを参考に実装している。
			
			// マウス移動をMonitor
			_draggingSubscription = this.ObserveEveryValueChanged(_ => Input.mousePosition)
				 .Subscribe(_ =>
				 {
					oldMousePosition = Input.mousePosition;
					OnDragging(Input.mousePosition);
				 });

			// ドラッグ終了通知受け取り
			_endDragSubscription = this.UpdateAsObservable()
				// ドラッグを終了させて良いイベントを受け取ったら
				.Where(self => !Input.GetMouseButton(0))
				// 1回きりにして
				.First()
				// ドラッグの終了処理を実行する
				.Subscribe(_ => OnDragEnd(Input.mousePosition));
		}

		#endregion

		#region ProtectedMethod

		/// <summary>
		/// ドラッグ開始時の処理
		/// </summary>
		protected void OnDragStart(Vector2 point)
		{
			Debug.Log("OnDragStart");
			onStartDrag(point);
			
			SetPositionFromScreenPoint(point);
		}

		/// <summary>
		/// ドラッグ中の処理
		/// </summary>
		protected void OnDragging(Vector2 point)
		{
			onDragging(point);
			SetPositionFromScreenPoint(point);
		}

		/// <summary>
		/// ドラッグ終了時の処理
		/// </summary>
		protected void OnDragEnd(Vector2 point)
		{
			Debug.Log("OnDragFinish");
			onEndDrag(point);
			SetPositionFromScreenPoint(point);
			LocalDispose();
		}

		/// <summary>
		/// Returns the element to its anchored start position only if a drag began, and stops
		/// tracking without raising onEndDrag.
		/// </summary>
		public void Cancel()
		{
			// 開始位置に戻す
			if(_dragStartPosition != null) rectTransform.anchoredPosition3D = _dragStartPosition.Value;
			LocalDispose();
		}

		#endregion

		#region PrivateMethod

		private void LocalDispose()
		{
			// 自分自身を非ドラッグ状態にする
			_dragging = false;

			// subscriptionが有効なものなら破棄
			if(_draggingSubscription != null)
			{
				_draggingSubscription.Dispose();
				_draggingSubscription = null;
			}

			if(_endDragSubscription != null)
			{
				_endDragSubscription.Dispose();
				_endDragSubscription = null;
			}

			_dragStartPosition = null;
			_eventCamera = null;
		}

		protected virtual Vector3 GetPositionFromScreenPoint(Vector2 screenPoint)
		{
			var worldPoint = Vector3.zero;
			RectTransformUtility.ScreenPointToWorldPointInRectangle(
				rectTransform.parent as RectTransform, 
				screenPoint,
				_eventCamera,
				out worldPoint
			);

			// Keeps the knob, not this element's pivot, under the pointer. With this element at
			// world (0, 0) and the knob at (10, 0), a pointer at (100, 50) places this element at
			// (90, 50).
			var offsetToDrag = rectTransform.position - knob.position;

			return worldPoint + offsetToDrag;
		}

		private void SetPositionFromScreenPoint(Vector2 screenPoint)
		{
			rectTransform.position = GetPositionFromScreenPoint(screenPoint);
		}

		#endregion
	}
} // end of namespace
