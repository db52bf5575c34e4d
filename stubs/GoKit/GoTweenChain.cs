// Stand-in for GoKit (tween library): tweens run one after another.
using System.Collections.Generic;

/// <summary>
/// Runs its items one after another. It registers itself with Go and stays paused until play or
/// goToAndPlay; an appended tween is taken out of Go's list and driven by the chain.
/// </summary>
public sealed class GoTweenChain : AbstractGoTween
{
	private readonly List<AbstractGoTween> _items = new List<AbstractGoTween>();

	public GoTweenChain()
	{
		Go.addTween(this);
	}

	public GoTweenChain(GoTweenCollectionConfig config) : this()
	{
		setOnCompleteHandler(config.onCompleteHandler);
	}

	public GoTweenChain append(AbstractGoTween tween)
	{
		adopt(this, tween);
		_items.Add(tween);
		return this;
	}

	public GoTweenChain appendDelay(float delay)
	{
		_items.Add(new GoDelayTween(delay));
		return this;
	}

	internal override float getDuration()
	{
		float total = 0f;
		foreach (AbstractGoTween item in _items)
		{
			total += item.duration;
		}
		return total;
	}

	internal override void applyTime(float time)
	{
		// At the end every item is finished outright, whatever the rounding of the sums.
		bool atEnd = time >= getDuration();
		float start = 0f;
		foreach (AbstractGoTween item in _items.ToArray())
		{
			item.advanceAsChild(atEnd ? float.MaxValue : time - start);
			start += item.duration;
		}
	}

	/// <summary>Takes a tween out of Go's list and hands it to a chain or flow.</summary>
	internal static void adopt(AbstractGoTween collection, AbstractGoTween tween)
	{
		Go.removeTween(tween);
		tween.parent = collection;
		if (tween.state == GoTweenState.Running)
		{
			tween.state = GoTweenState.Paused;
		}
	}
}

/// <summary>The pause appendDelay puts into a chain.</summary>
internal sealed class GoDelayTween : AbstractGoTween
{
	private readonly float _delay;

	internal GoDelayTween(float delay)
	{
		_delay = delay > 0f ? delay : 0f;
	}

	internal override float getDuration()
	{
		return _delay;
	}

	internal override void applyTime(float time)
	{
	}
}
