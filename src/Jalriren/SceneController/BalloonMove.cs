/*
 * Shrinks the balloon to zero scale on request, and on StartAnimation grows it to full size over
 * _growSeconds and then bobs it up and down around the position it had at that moment. The bobbing
 * continues until SetLocalScaleZero or another StartAnimation stops the coroutine.
 */
using System.Collections;
using UnityEngine;

namespace Jalriren.SceneController
{
	/// <summary>
	/// A speech balloon: shrunk to nothing before the scene enters, then grown in and gently bobbing.
	/// </summary>
	public class BalloonMove : MonoBehaviour
	{
		[SerializeField]
		private float _growSeconds = 0.3f;
		[SerializeField]
		private float _bobHeight = 4f;

		private Coroutine _animation;
		private Vector3 _basePosition;

		public void SetLocalScaleZero()
		{
			if (_animation != null)
			{
				StopCoroutine(_animation);
				_animation = null;
			}
			transform.localScale = Vector3.zero;
		}

		public void StartAnimation()
		{
			if (_animation != null)
			{
				StopCoroutine(_animation);
			}
			// Captured on each start, so a restart uses whatever position the balloon has then,
			// including any current bob offset.
			_basePosition = transform.localPosition;
			_animation = StartCoroutine(Animate());
		}

		private IEnumerator Animate()
		{
			float t = 0f;
			while (t < _growSeconds)
			{
				t += Time.deltaTime;
				// Min clamps the last frame's overshoot: with t = 0.32 and 0.3 s, the scale is 1,
				// not 1.07.
				float scale = System.Math.Min(1f, t / _growSeconds);
				transform.localScale = new Vector3(scale, scale, 1f);
				yield return null;
			}
			transform.localScale = Vector3.one;
			float time = 0f;
			while (true)
			{
				time += Time.deltaTime;
				// The sine of time * 3 gives one full bob every 2π/3 ≈ 2.09 s, swinging
				// ±_bobHeight.
				transform.localPosition = _basePosition + new Vector3(0f, Mathf.Sin(time * 3f) * _bobHeight, 0f);
				yield return null;
			}
		}
	}
}
