// Stand-in for GoKit (tween library): the ease types the game uses and their formulas.
using System;

/// <summary>
/// Ease curves. Only the ones the game names are declared; Linear is the default.
/// </summary>
public enum GoEaseType
{
	Linear,
	QuadOut,
	CubicIn,
	CubicOut,
	QuintIn,
	ElasticOut
}

/// <summary>
/// Maps a linear progress 0..1 to the eased progress (ElasticOut overshoots 1 on the way).
/// </summary>
internal static class GoEasing
{
	private const float ElasticPeriod = 0.3f;

	internal static float ease(GoEaseType easeType, float t)
	{
		if (t <= 0f)
		{
			return 0f;
		}
		if (t >= 1f)
		{
			return 1f;
		}

		float u;
		switch (easeType)
		{
			case GoEaseType.QuadOut:
				u = 1f - t;
				return 1f - u * u;
			case GoEaseType.CubicIn:
				return t * t * t;
			case GoEaseType.CubicOut:
				u = t - 1f;
				return u * u * u + 1f;
			case GoEaseType.QuintIn:
				return t * t * t * t * t;
			case GoEaseType.ElasticOut:
				// Amplitude 1, period 0.3 of the tween: a decaying sine around the end value.
				return (float)(Math.Pow(2.0, -10.0 * t) * Math.Sin((t - ElasticPeriod / 4f) * (2.0 * Math.PI) / ElasticPeriod) + 1.0);
			default:
				return t;
		}
	}
}
