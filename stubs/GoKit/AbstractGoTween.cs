// Stand-in for GoKit (tween library): the base of GoTween, GoTweenChain and GoTweenFlow.
using System;

/// <summary>
/// Common clock and handlers of every tween. A tween is driven either by Go (when it is registered
/// there) or by the chain or flow it was added to; both move its time with setTime.
/// </summary>
public abstract class AbstractGoTween
{
	private float _elapsed;
	private bool _didBegin;
	private bool _didComplete;

	private Action<AbstractGoTween> _onBegin;
	private Action<AbstractGoTween> _onUpdate;
	private Action<AbstractGoTween> _onComplete;

	/// <summary>The chain or flow that drives this tween, or null when Go drives it.</summary>
	internal AbstractGoTween parent;

	internal AbstractGoTween()
	{
		state = GoTweenState.Paused;
		autoRemoveOnComplete = true;
	}

	public GoTweenState state { get; internal set; }

	/// <summary>Total length in seconds (a chain sums its items, a flow takes the latest end).</summary>
	public float duration
	{
		get { return getDuration(); }
	}

	/// <summary>When true (the default) a completed tween leaves Go's list.</summary>
	public bool autoRemoveOnComplete { get; set; }

	public void play()
	{
		if (state == GoTweenState.Destroyed || _didComplete)
		{
			return;
		}
		state = GoTweenState.Running;
		if (parent == null)
		{
			Go.addTween(this);
		}
	}

	/// <summary>
	/// Jumps to the end at once: every value is set to its end and the complete handlers fire
	/// (those of the items of a chain or flow first, in order).
	/// </summary>
	public void complete()
	{
		if (state == GoTweenState.Destroyed || _didComplete)
		{
			return;
		}
		setTime(duration);
	}

	/// <summary>Stops the tween for good and takes it out of Go's list; no handler fires.</summary>
	public void destroy()
	{
		state = GoTweenState.Destroyed;
		Go.removeTween(this);
	}

	/// <summary>
	/// Moves the tween to the given time without changing whether it plays. Items of a chain or
	/// flow that end before that time are finished, with their handlers.
	/// </summary>
	public void goTo(float time)
	{
		setTime(time);
	}

	/// <summary>goTo, then play. Tweens here have no start delay, so skipDelay changes nothing.</summary>
	public void goToAndPlay(float time, bool skipDelay)
	{
		goTo(time);
		play();
	}

	public void setOnBeginHandler(Action<AbstractGoTween> onBegin)
	{
		_onBegin = onBegin;
	}

	public void setOnUpdateHandler(Action<AbstractGoTween> onUpdate)
	{
		_onUpdate = onUpdate;
	}

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		_onComplete = onComplete;
	}

	/// <summary>Go's per-frame step: advances the clock by deltaTime seconds.</summary>
	internal void update(float deltaTime)
	{
		setTime(_elapsed + deltaTime);
	}

	/// <summary>The chain or flow's step: time is local to this tween and may be before its start.</summary>
	internal void advanceAsChild(float localTime)
	{
		if (localTime < 0f || state == GoTweenState.Destroyed || _didComplete)
		{
			return;
		}
		state = GoTweenState.Running;
		setTime(localTime);
	}

	/// <summary>
	/// Sets the clock: the first call begins the tween (begin handler), each call applies the
	/// values and fires the update handler, and reaching the end fires the complete handler once.
	/// </summary>
	internal void setTime(float time)
	{
		if (state == GoTweenState.Destroyed || _didComplete)
		{
			return;
		}

		float total = getDuration();
		_elapsed = Math.Max(0f, Math.Min(time, total));

		if (!_didBegin)
		{
			_didBegin = true;
			onBegin();
			if (_onBegin != null)
			{
				_onBegin(this);
			}
		}

		applyTime(_elapsed);
		// A handler fired by an item may have destroyed or completed this tween meanwhile.
		if (state == GoTweenState.Destroyed || _didComplete)
		{
			return;
		}

		if (_onUpdate != null)
		{
			_onUpdate(this);
		}

		if (_elapsed >= total && !_didComplete && state != GoTweenState.Destroyed)
		{
			_didComplete = true;
			state = GoTweenState.Complete;
			if (parent == null && autoRemoveOnComplete)
			{
				Go.removeTween(this);
			}
			if (_onComplete != null)
			{
				_onComplete(this);
			}
		}
	}

	/// <summary>Called once, when the tween first starts (GoTween reads its start values here).</summary>
	internal virtual void onBegin()
	{
	}

	internal abstract float getDuration();

	internal abstract void applyTime(float time);
}
