// Stand-in for GoKit (tween library): the Transform shortcut scaleTo.
using UnityEngine;

public static class GoKitTweenExtensions
{
	/// <summary>Scales the transform uniformly to endValue, started like Go.to.</summary>
	public static GoTween scaleTo(this Transform self, float duration, float endValue, bool isRelative = false)
	{
		GoTweenConfig config = new GoTweenConfig().scale(new Vector3(endValue, endValue, endValue), isRelative);
		return Go.to(self, duration, config);
	}
}
