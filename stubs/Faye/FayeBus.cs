// Stand-in for the Faye (Bayeux) push server and client: an in-process publish/subscribe bus.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

namespace Faye
{
	/// <summary>
	/// Channels are Bayeux paths ("/battle/3/info"); a subscription may use "*" for one segment and
	/// "**" for the rest. Publish may be called from any thread (the web API stand-in publishes from
	/// its listener); delivery is queued and runs on the engine's frame loop, in publish order, to
	/// the subscribers present at delivery time.
	/// </summary>
	public static class FayeBus
	{
		private sealed class Subscription : IDisposable
		{
			public string[] pattern;
			public Action<string> onMessage;
			public bool disposed;

			public void Dispose()
			{
				disposed = true;
				lock (_subscriptions)
				{
					_subscriptions.Remove(this);
				}
			}
		}

		/// <summary>Drains the published messages once a frame.</summary>
		private sealed class Pump : MonoBehaviour
		{
			private void Update()
			{
				Deliver();
			}
		}

		private static readonly List<Subscription> _subscriptions = new List<Subscription>();
		private static readonly ConcurrentQueue<KeyValuePair<string, string>> _queue = new ConcurrentQueue<KeyValuePair<string, string>>();
		private static Pump _pump;

		static FayeBus()
		{
			// The raid battle channels are served by the battle loop stand-in.
			Jalriren.Battle.Solo.RaidBattleHost.Attach();
		}

		/// <summary>Subscribes on the main thread; the first subscription starts the frame pump.</summary>
		public static IDisposable Subscribe(string channel, Action<string> onMessage)
		{
			if (_pump == null)
			{
				GameObject go = new GameObject("FayeBus");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_pump = go.AddComponent<Pump>();
			}
			return Add(channel, onMessage);
		}

		/// <summary>Adds a subscription without touching the engine (safe from any thread).</summary>
		internal static IDisposable Add(string channel, Action<string> onMessage)
		{
			Subscription subscription = new Subscription();
			subscription.pattern = channel.Trim('/').Split('/');
			subscription.onMessage = onMessage;
			lock (_subscriptions)
			{
				_subscriptions.Add(subscription);
			}
			return subscription;
		}

		public static void Publish(string channel, string json)
		{
			_queue.Enqueue(new KeyValuePair<string, string>(channel, json));
		}

		/// <summary>Delivers every queued message now (the pump does it each frame).</summary>
		public static void Deliver()
		{
			KeyValuePair<string, string> message;
			while (_queue.TryDequeue(out message))
			{
				string[] path = message.Key.Trim('/').Split('/');
				List<Subscription> targets;
				lock (_subscriptions)
				{
					targets = _subscriptions.FindAll(s => Matches(s.pattern, path));
				}
				foreach (Subscription s in targets)
				{
					if (s.disposed)
					{
						continue;
					}
					try
					{
						s.onMessage(message.Value);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
		}

		private static bool Matches(string[] pattern, string[] path)
		{
			for (int i = 0; i < pattern.Length; i++)
			{
				if (pattern[i] == "**")
				{
					return path.Length > i;
				}
				if (i >= path.Length || (pattern[i] != "*" && pattern[i] != path[i]))
				{
					return false;
				}
			}
			return pattern.Length == path.Length;
		}
	}
}
