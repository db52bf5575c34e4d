// Stand-in for GoKit (tween library): the Go singleton that starts tweens and advances them every frame.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives on a GameObject of its own, made on first use and kept across scene loads. Its Update
/// advances every registered, running tween by Time.deltaTime (scaled time, so tweens stop while
/// Time.timeScale is 0).
/// </summary>
public class Go : MonoBehaviour
{
	private static Go _instance;

	private readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();

	private static Go instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject holder = new GameObject("GoKit");
				Object.DontDestroyOnLoad(holder);
				_instance = holder.AddComponent<Go>();
			}
			return _instance;
		}
	}

	/// <summary>Tweens the config's properties from their current values to the config's values.</summary>
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		config.isFrom = false;
		GoTween tween = new GoTween(target, duration, config);
		tween.play();
		return tween;
	}

	/// <summary>Tweens the config's properties from the config's values to their current values.</summary>
	public static GoTween from(object target, float duration, GoTweenConfig config)
	{
		config.isFrom = true;
		GoTween tween = new GoTween(target, duration, config);
		tween.play();
		return tween;
	}

	internal static void addTween(AbstractGoTween tween)
	{
		List<AbstractGoTween> tweens = instance._tweens;
		if (!tweens.Contains(tween))
		{
			tweens.Add(tween);
		}
	}

	internal static void removeTween(AbstractGoTween tween)
	{
		if (_instance != null)
		{
			_instance._tweens.Remove(tween);
		}
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		// Handlers may add or remove tweens: tweens added now wait for the next frame.
		foreach (AbstractGoTween tween in _tweens.ToArray())
		{
			if (tween.state == GoTweenState.Running && _tweens.Contains(tween))
			{
				tween.update(deltaTime);
			}
		}
	}
}
