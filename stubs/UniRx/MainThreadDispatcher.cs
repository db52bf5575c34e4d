// Stand-in for UniRx (reactive extensions for Unity): the main-thread dispatcher behind timers, polling and StartAsCoroutine.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	/// <summary>
	/// A hidden behaviour, created on first need and kept across scene loads, whose Update runs
	/// the registered pollers once a frame. Timers wait on Time.time, which is scaled time, so
	/// they stall while Time.timeScale is 0. A poller that throws is logged and dropped, as a
	/// coroutine that throws ends.
	/// </summary>
	internal sealed class MainThreadDispatcher : MonoBehaviour
	{
		/// <summary>
		/// Slack for the rounding of Time.time, so that one second is 30 frames and not 31.
		/// </summary>
		private const float TimeSlack = 0.0001f;

		private static MainThreadDispatcher _instance;

		private readonly List<Func<bool>> _pollers = new List<Func<bool>>();

		public static MainThreadDispatcher Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject dispatcherObject = new GameObject("MainThreadDispatcher");
					DontDestroyOnLoad(dispatcherObject);
					_instance = dispatcherObject.AddComponent<MainThreadDispatcher>();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Calls poll every frame until it returns false or cancel is set.
		/// </summary>
		public static void EveryUpdate(CancelFlag cancel, Func<bool> poll)
		{
			Instance._pollers.Add(() => !cancel.IsCancelled && poll() && !cancel.IsCancelled);
		}

		/// <summary>
		/// Runs action once, on the first frame at least seconds of scaled time from now.
		/// </summary>
		public static void After(float seconds, CancelFlag cancel, Action action)
		{
			float dueTime = Time.time + seconds;
			EveryUpdate(cancel, () =>
			{
				if (Time.time + TimeSlack < dueTime)
				{
					return true;
				}
				action();
				return false;
			});
		}

		/// <summary>
		/// Runs action every seconds of scaled time (at most once a frame, without drift), the
		/// first time after one period, until cancel is set.
		/// </summary>
		public static void Repeat(float seconds, CancelFlag cancel, Action action)
		{
			float dueTime = Time.time + seconds;
			EveryUpdate(cancel, () =>
			{
				if (Time.time + TimeSlack >= dueTime)
				{
					dueTime += seconds;
					if (dueTime <= Time.time)
					{
						dueTime = Time.time + seconds;
					}
					action();
				}
				return true;
			});
		}

		private void Update()
		{
			if (_pollers.Count == 0)
			{
				return;
			}
			foreach (Func<bool> poll in _pollers.ToArray())
			{
				bool keep;
				try
				{
					keep = poll();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					keep = false;
				}
				if (!keep)
				{
					_pollers.Remove(poll);
				}
			}
		}
	}

	/// <summary>
	/// Disposes what AddTo gave it when its GameObject is destroyed.
	/// </summary>
	internal sealed class DisposeOnDestroyTrigger : MonoBehaviour
	{
		private List<IDisposable> _disposables;
		private bool _isDestroyed;

		public void Add(IDisposable disposable)
		{
			if (_isDestroyed)
			{
				disposable.Dispose();
				return;
			}
			if (_disposables == null)
			{
				_disposables = new List<IDisposable>();
			}
			_disposables.Add(disposable);
		}

		private void OnDestroy()
		{
			_isDestroyed = true;
			if (_disposables == null)
			{
				return;
			}
			IDisposable[] disposables = _disposables.ToArray();
			_disposables = null;
			foreach (IDisposable disposable in disposables)
			{
				disposable.Dispose();
			}
		}
	}
}
