// Stand-in for GoKit (tween library): a tween of one target's properties.
using System.Collections.Generic;

/// <summary>
/// Tweens the properties of its config on one target. The constructor does not register it with
/// Go (Go.to does); a chain or flow runs it when it is added there. Start values are read when the
/// tween begins, so a tween queued in a chain starts from where the previous one left off.
/// </summary>
public sealed class GoTween : AbstractGoTween
{
	private readonly float _duration;
	private readonly GoEaseType _easeType;
	private readonly bool _isFrom;
	private readonly List<AbstractTweenProperty> _properties;
	private readonly System.Action<AbstractGoTween> _onInit;
	private readonly List<GoPropertyRun> _runs = new List<GoPropertyRun>();

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		if (target == null)
		{
			throw new System.ArgumentNullException("target", "GoTween needs a target");
		}
		this.target = target;
		_duration = duration > 0f ? duration : 0f;
		// The config may be shared and changed later (ToolTipBase reuses one for from and to),
		// so what it holds now is copied.
		_easeType = config.easeType;
		_isFrom = config.isFrom;
		_properties = new List<AbstractTweenProperty>(config.properties);
		_onInit = config.onInitHandler;
		setOnCompleteHandler(config.onCompleteHandler);
	}

	public object target { get; private set; }

	internal override float getDuration()
	{
		return _duration;
	}

	internal override void onBegin()
	{
		if (isTargetAlive())
		{
			foreach (AbstractTweenProperty property in _properties)
			{
				_runs.Add(property.begin(target, _isFrom));
			}
		}
		if (_onInit != null)
		{
			_onInit(this);
		}
	}

	internal override void applyTime(float time)
	{
		// A destroyed engine object is left alone; the clock and the handlers go on.
		if (!isTargetAlive())
		{
			return;
		}
		float factor = _duration > 0f ? GoEasing.ease(_easeType, time / _duration) : 1f;
		foreach (GoPropertyRun run in _runs)
		{
			run.apply(factor);
		}
	}

	private bool isTargetAlive()
	{
		UnityEngine.Object engineObject = target as UnityEngine.Object;
		return ReferenceEquals(engineObject, null) || engineObject != null;
	}
}
