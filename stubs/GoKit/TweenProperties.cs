// Stand-in for GoKit (tween library): the tweened properties, found by name or given directly.
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One animated value of a config. It holds only the end value; each tween that uses it gets its
/// own run (start value and accessors) when it begins, so configs can be shared.
/// </summary>
public abstract class AbstractTweenProperty
{
	internal AbstractTweenProperty()
	{
	}

	internal abstract GoPropertyRun begin(object target, bool isFrom);
}

/// <summary>A public read/write float property of the target, found by name.</summary>
public sealed class FloatTweenProperty : AbstractTweenProperty
{
	private readonly NamedTweenProperty<float> _property;

	public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false)
	{
		_property = new NamedTweenProperty<float>(propertyName, endValue, isRelative);
	}

	internal override GoPropertyRun begin(object target, bool isFrom)
	{
		return _property.begin(target, isFrom);
	}
}

/// <summary>A public read/write Vector3 property of the target, found by name.</summary>
public sealed class Vector3TweenProperty : AbstractTweenProperty
{
	private readonly NamedTweenProperty<Vector3> _property;

	public Vector3TweenProperty(string propertyName, Vector3 endValue, bool isRelative = false)
	{
		_property = new NamedTweenProperty<Vector3>(propertyName, endValue, isRelative);
	}

	internal override GoPropertyRun begin(object target, bool isFrom)
	{
		return _property.begin(target, isFrom);
	}
}

/// <summary>
/// A public instance property named propertyName, of exactly type T, with a public getter and
/// setter, bound as delegates when the tween begins.
/// </summary>
internal sealed class NamedTweenProperty<T> : AbstractTweenProperty
{
	private readonly string _propertyName;
	private readonly T _value;
	private readonly bool _isRelative;

	internal NamedTweenProperty(string propertyName, T value, bool isRelative)
	{
		_propertyName = propertyName;
		_value = value;
		_isRelative = isRelative;
	}

	internal override GoPropertyRun begin(object target, bool isFrom)
	{
		// Walks from the most derived type up, so a property hidden with `new` is not ambiguous
		// and an override that declares only one accessor still finds the other in its base.
		Type propertyType = null;
		MethodInfo getter = null;
		MethodInfo setter = null;
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			PropertyInfo property = type.GetProperty(_propertyName,
				BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (property == null || property.GetIndexParameters().Length != 0)
			{
				continue;
			}
			if (propertyType == null)
			{
				propertyType = property.PropertyType;
			}
			else if (propertyType != property.PropertyType)
			{
				break;
			}
			getter = getter ?? property.GetGetMethod();
			setter = setter ?? property.GetSetMethod();
		}
		if (getter == null || setter == null || propertyType != typeof(T))
		{
			throw new InvalidOperationException(string.Format("GoKit: {0} has no public read/write property '{1}' of type {2}",
				target.GetType(), _propertyName, typeof(T).Name));
		}
		Func<T> get = (Func<T>)Delegate.CreateDelegate(typeof(Func<T>), target, getter);
		Action<T> set = (Action<T>)Delegate.CreateDelegate(typeof(Action<T>), target, setter);
		return new GoPropertyRun<T>(get, set, _value, _isRelative, isFrom);
	}
}

/// <summary>A value read and written through given accessors (anchoredPosition, localPosition, scale).</summary>
internal sealed class AccessorTweenProperty<T> : AbstractTweenProperty
{
	private readonly T _value;
	private readonly bool _isRelative;
	private readonly Func<object, T> _get;
	private readonly Action<object, T> _set;

	internal AccessorTweenProperty(T value, bool isRelative, Func<object, T> get, Action<object, T> set)
	{
		_value = value;
		_isRelative = isRelative;
		_get = get;
		_set = set;
	}

	internal override GoPropertyRun begin(object target, bool isFrom)
	{
		return new GoPropertyRun<T>(() => _get(target), value => _set(target, value), _value, _isRelative, isFrom);
	}
}

/// <summary>One property being tweened by one tween.</summary>
internal abstract class GoPropertyRun
{
	/// <summary>Sets the value for the eased progress (0 start, 1 end; may overshoot).</summary>
	internal abstract void apply(float factor);
}

internal sealed class GoPropertyRun<T> : GoPropertyRun
{
	private readonly Action<T> _set;
	private readonly T _start;
	private readonly T _end;

	/// <summary>
	/// Reads the current value: a to-tween goes from it to the given value, a from-tween from the
	/// given value to it. A relative value is added to the current one.
	/// </summary>
	internal GoPropertyRun(Func<T> get, Action<T> set, T value, bool isRelative, bool isFrom)
	{
		_set = set;
		T current = get();
		T other = isRelative ? GoArithmetic<T>.add(current, value) : value;
		_start = isFrom ? other : current;
		_end = isFrom ? current : other;
	}

	internal override void apply(float factor)
	{
		_set(GoArithmetic<T>.lerp(_start, _end, factor));
	}
}

/// <summary>Addition and unclamped interpolation of the tweenable value types.</summary>
internal static class GoArithmetic<T>
{
	internal static readonly Func<T, T, T> add;
	internal static readonly Func<T, T, float, T> lerp;

	static GoArithmetic()
	{
		object addFunc;
		object lerpFunc;
		if (typeof(T) == typeof(float))
		{
			addFunc = (Func<float, float, float>)((a, b) => a + b);
			lerpFunc = (Func<float, float, float, float>)((a, b, f) => a + (b - a) * f);
		}
		else if (typeof(T) == typeof(int))
		{
			addFunc = (Func<int, int, int>)((a, b) => a + b);
			lerpFunc = (Func<int, int, float, int>)((a, b, f) => (int)Math.Round(a + (b - a) * (double)f));
		}
		else if (typeof(T) == typeof(Vector2))
		{
			addFunc = (Func<Vector2, Vector2, Vector2>)((a, b) => a + b);
			lerpFunc = (Func<Vector2, Vector2, float, Vector2>)((a, b, f) =>
				new Vector2(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f));
		}
		else if (typeof(T) == typeof(Vector3))
		{
			addFunc = (Func<Vector3, Vector3, Vector3>)((a, b) => a + b);
			lerpFunc = (Func<Vector3, Vector3, float, Vector3>)((a, b, f) =>
				new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f));
		}
		else if (typeof(T) == typeof(Color))
		{
			addFunc = (Func<Color, Color, Color>)((a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
			lerpFunc = (Func<Color, Color, float, Color>)((a, b, f) =>
				new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f));
		}
		else
		{
			throw new NotSupportedException("GoKit: cannot tween values of type " + typeof(T).Name);
		}
		add = (Func<T, T, T>)addFunc;
		lerp = (Func<T, T, float, T>)lerpFunc;
	}
}
