/*
 * Moves this object's RectTransform through a copy of the given anchored positions in a coroutine,
 * one frame step at a time, then raises OnArrived with the final point. Move starts from wherever
 * the object currently is and stops any walk in progress; isMoving is true while the coroutine
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Scenes.ExpeditionMenu.Solo
{
	/// <summary>
	/// Walks this object's anchored position through a list of points at a constant speed and reports the
	/// last point when it gets there.
	/// </summary>
	public class PointMove : MonoBehaviour
	{
		[SerializeField]
		private float _speed = 200f;

		public event Action<Vector2> OnArrived;

		private Coroutine _walking;

		public bool isMoving
		{
			get { return _walking != null; }
		}

		public void Move(List<Vector2> points)
		{
			Stop();
			if (points == null || points.Count == 0)
			{
				return;
			}
			// The list is copied, so later changes to the caller's list do not affect the walk.
			_walking = StartCoroutine(Walk(new List<Vector2>(points)));
		}

		public void Stop()
		{
			if (_walking != null)
			{
				StopCoroutine(_walking);
				_walking = null;
			}
		}

		private IEnumerator Walk(List<Vector2> points)
		{
			RectTransform rt = (RectTransform)transform;
			foreach (Vector2 point in points)
			{
				while (true)
				{
					Vector2 delta = point - rt.anchoredPosition;
					float step = _speed * Time.deltaTime;
					// When the remaining distance fits within this frame's step, the object snaps
					// to the point and heads for the next one in the same frame.
					if (delta.magnitude <= step)
					{
						rt.anchoredPosition = point;
						break;
					}
					rt.anchoredPosition = rt.anchoredPosition + delta * (step / delta.magnitude);
					yield return null;
				}
			}
			// The walk is cleared before OnArrived, so a handler sees isMoving false and can call
			// Move again. Stop never raises OnArrived.
			_walking = null;
			if (OnArrived != null)
			{
				OnArrived(points[points.Count - 1]);
			}
		}
	}
}
