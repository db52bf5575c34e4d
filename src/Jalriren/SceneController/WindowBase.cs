using UnityEngine;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Base of the windows. It keeps the open/close state (Closed, Opening, Opened, Closing, Closed);
	/// when closing ends, Dispose() takes it off the manager (subclasses destroy themselves there).
	/// </summary>
	public class WindowBase : MonoBehaviour
	{
		public enum Mode
		{
			None,
			Closed,
			Opening,
			Opened,
			Closing
		}

		public const float animationSec = 0.15f;

		readonly Vector3 _closedScale = new Vector3(0.8f, 0.8f, 1f);

		public Mode mode { get; protected set; }

		public virtual WindowType windowType
		{
			get { return WindowType.Confirm; }
		}

		/// <summary>Set by WindowManager: a locked window is not closed by the back key.</summary>
		public bool isLock { get; internal set; }

		CanvasGroup _canvasGroup;

		protected CanvasGroup canvasGroup
		{
			get
			{
				if (_canvasGroup == null)
				{
					_canvasGroup = GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>();
				}
				return _canvasGroup;
			}
		}

		protected virtual void Awake()
		{
			mode = Mode.Closed;
		}

		/// <summary>
		/// Opens growing from 80% scale and fading in.
		/// </summary>
		public virtual void AnimationOpen()
		{
			gameObject.SetActive(true);
			if (mode != Mode.Closed && mode != Mode.None)
			{
				return;
			}
			mode = Mode.Opening;
			transform.localScale = Vector3.one;
			canvasGroup.alpha = 1f;
			var scaleConfig = new GoTweenConfig().addTweenProperty(new Vector3TweenProperty("localScale", _closedScale));
			var alphaConfig = new GoTweenConfig().addTweenProperty(new FloatTweenProperty("alpha", 0f));
			GoTween tween = Go.from(transform, animationSec, scaleConfig);
			Go.from(canvasGroup, animationSec, alphaConfig);
			tween.setOnCompleteHandler(t => mode = Mode.Opened);
		}

		public virtual void Open()
		{
			gameObject.SetActive(true);
			transform.localScale = Vector3.one;
			canvasGroup.alpha = 1f;
			mode = Mode.Opened;
		}

		/// <summary>
		/// Shrinks and fades the window out, then Dispose(); only an opened window closes.
		/// </summary>
		public virtual void AnimationClose()
		{
			if (mode != Mode.Opened)
			{
				return;
			}
			mode = Mode.Closing;
			var scaleConfig = new GoTweenConfig().addTweenProperty(new Vector3TweenProperty("localScale", _closedScale));
			var alphaConfig = new GoTweenConfig().addTweenProperty(new FloatTweenProperty("alpha", 0f));
			GoTween tween = Go.to(transform, animationSec, scaleConfig);
			Go.to(canvasGroup, animationSec, alphaConfig);
			tween.setOnCompleteHandler(t =>
			{
				mode = Mode.Closed;
				Dispose();
			});
		}

		public virtual void Close()
		{
			if (mode == Mode.Closed || mode == Mode.None)
			{
				return;
			}
			mode = Mode.Closed;
			Dispose();
		}

		/// <summary>
		/// Leaves the manager and removes the backdrop.
		/// </summary>
		protected virtual void Dispose()
		{
			WindowManager.Remove(this);
		}
	}
}
