// Stand-in for GoKit (tween library): what a tween animates, with which ease and handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The properties a GoTween animates, its ease and its init/complete handlers. Every method
/// returns this so calls can be chained. A tween copies the config when it is created.
/// </summary>
public class GoTweenConfig
{
	public GoEaseType easeType = GoEaseType.Linear;

	internal readonly List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
	internal Action<AbstractGoTween> onInitHandler;
	internal Action<AbstractGoTween> onCompleteHandler;
	/// <summary>Set by Go.from, cleared by Go.to: the values are start values, not end values.</summary>
	internal bool isFrom;

	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
	{
		return addTweenProperty(new FloatTweenProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig intProp(string propertyName, int endValue, bool isRelative = false)
	{
		return addTweenProperty(new NamedTweenProperty<int>(propertyName, endValue, isRelative));
	}

	public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue, bool isRelative = false)
	{
		return addTweenProperty(new NamedTweenProperty<Vector2>(propertyName, endValue, isRelative));
	}

	public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new Vector3TweenProperty(propertyName, endValue, isRelative));
	}

	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
	{
		return addTweenProperty(new NamedTweenProperty<Color>(propertyName, endValue, isRelative));
	}

	/// <summary>RectTransform.anchoredPosition of the target.</summary>
	public GoTweenConfig anchoredPosition(Vector2 endValue, bool isRelative = false)
	{
		return addTweenProperty(new AccessorTweenProperty<Vector2>(endValue, isRelative,
			target => ((RectTransform)target).anchoredPosition,
			(target, value) => ((RectTransform)target).anchoredPosition = value));
	}

	/// <summary>Transform.localPosition of the target.</summary>
	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new AccessorTweenProperty<Vector3>(endValue, isRelative,
			target => ((Transform)target).localPosition,
			(target, value) => ((Transform)target).localPosition = value));
	}

	/// <summary>Transform.localScale of the target.</summary>
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
	{
		return addTweenProperty(new AccessorTweenProperty<Vector3>(endValue, isRelative,
			target => ((Transform)target).localScale,
			(target, value) => ((Transform)target).localScale = value));
	}

	public GoTweenConfig addTweenProperty(AbstractTweenProperty tweenProperty)
	{
		properties.Add(tweenProperty);
		return this;
	}

	public GoTweenConfig setEaseType(GoEaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	/// <summary>Fires when the tween begins (its first frame, or when its chain reaches it).</summary>
	public GoTweenConfig onInit(Action<AbstractGoTween> onInit)
	{
		onInitHandler = onInit;
		return this;
	}

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}

	/// <summary>Forgets the init and complete handlers (tweens already made keep theirs).</summary>
	public GoTweenConfig clearEvents()
	{
		onInitHandler = null;
		onCompleteHandler = null;
		return this;
	}
}

/// <summary>The config of a chain: its complete handler fires after the whole chain.</summary>
public class GoTweenCollectionConfig
{
	internal Action<AbstractGoTween> onCompleteHandler;

	public GoTweenCollectionConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}
}
