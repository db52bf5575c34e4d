// Stand-in for GoKit (tween library): tweens run side by side, each from its own start time.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Runs its items in parallel, each from the start time it was inserted at. Like a chain it
/// registers itself with Go, paused until played, and takes inserted tweens out of Go's list.
/// </summary>
public sealed class GoTweenFlow : AbstractGoTween
{
	private readonly List<KeyValuePair<float, AbstractGoTween>> _items = new List<KeyValuePair<float, AbstractGoTween>>();

	public GoTweenFlow()
	{
		Go.addTween(this);
	}

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		GoTweenChain.adopt(this, tween);
		_items.Add(new KeyValuePair<float, AbstractGoTween>(Math.Max(0f, startTime), tween));
		return this;
	}

	internal override float getDuration()
	{
		float total = 0f;
		foreach (KeyValuePair<float, AbstractGoTween> item in _items)
		{
			total = Math.Max(total, item.Key + item.Value.duration);
		}
		return total;
	}

	internal override void applyTime(float time)
	{
		// Items that end first are moved first, so when several finish in one step (or on
		// complete) the last to end has the last word, as in real time.
		bool atEnd = time >= getDuration();
		foreach (KeyValuePair<float, AbstractGoTween> item in _items.OrderBy(item => item.Key + item.Value.duration).ToArray())
		{
			item.Value.advanceAsChild(atEnd ? float.MaxValue : time - item.Key);
		}
	}
}
