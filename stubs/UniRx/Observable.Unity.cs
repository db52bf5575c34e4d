// Stand-in for UniRx (reactive extensions for Unity): the Unity-side extensions (UI, AddTo, polling, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
	public static partial class Observable
	{
		public static IDisposable SubscribeToText(this IObservable<string> source, Text text)
		{
			return source.Subscribe(x => text.text = x);
		}

		public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text)
		{
			return source.Subscribe(x => text.text = x == null ? null : x.ToString());
		}

		/// <summary>
		/// Disposes the subscription when the owner's GameObject is destroyed.
		/// </summary>
		public static T AddTo<T>(this T disposable, Component owner) where T : IDisposable
		{
			if (owner == null)
			{
				disposable.Dispose();
				return disposable;
			}
			GameObject ownerObject = owner.gameObject;
			DisposeOnDestroyTrigger trigger = ownerObject.GetComponent<DisposeOnDestroyTrigger>();
			if (trigger == null)
			{
				trigger = ownerObject.AddComponent<DisposeOnDestroyTrigger>();
			}
			trigger.Add(disposable);
			return disposable;
		}

		/// <summary>
		/// Reads the selector once a frame: the current value on subscribe, then each change.
		/// Completes when a UnityEngine.Object source is destroyed.
		/// </summary>
		public static IObservable<P> ObserveEveryValueChanged<S, P>(this S source, Func<S, P> propertySelector) where S : class
		{
			return new AnonymousObservable<P>(o =>
			{
				UnityEngine.Object unitySource = source as UnityEngine.Object;
				bool isUnityObject = !ReferenceEquals(unitySource, null);
				if (source == null || (isUnityObject && unitySource == null))
				{
					o.OnCompleted();
					return null;
				}
				IEqualityComparer<P> comparer = EqualityComparer<P>.Default;
				P current = propertySelector(source);
				o.OnNext(current);
				CancelFlag cancel = new CancelFlag();
				MainThreadDispatcher.EveryUpdate(cancel, () =>
				{
					if (isUnityObject && unitySource == null)
					{
						o.OnCompleted();
						return false;
					}
					P value = propertySelector(source);
					if (!comparer.Equals(current, value))
					{
						current = value;
						o.OnNext(value);
					}
					return true;
				});
				return cancel;
			});
		}

		/// <summary>
		/// Subscribes now; a coroutine that yields the result waits until the sequence ends.
		/// </summary>
		public static Coroutine StartAsCoroutine<T>(this IObservable<T> source)
		{
			bool done = false;
			Exception error = null;
			source.Subscribe(new AnonymousObserver<T>(
				x => { },
				e =>
				{
					error = e;
					done = true;
				},
				() => done = true));
			return MainThreadDispatcher.Instance.StartCoroutine(WaitForEnd(() => done, () => error));
		}

		private static IEnumerator WaitForEnd(Func<bool> isDone, Func<Exception> getError)
		{
			while (!isDone())
			{
				yield return null;
			}
			if (getError() != null)
			{
				AnonymousObserver<Unit>.Rethrow(getError());
			}
		}

		public static IObservable<Unit> OnClickAsObservable(this Button button)
		{
			return new AnonymousObservable<Unit>(o =>
			{
				UnityAction handler = () => o.OnNext(default(Unit));
				button.onClick.AddListener(handler);
				return new ActionDisposable(() => button.onClick.RemoveListener(handler));
			});
		}

		/// <summary>
		/// The current text on subscribe, then every edit.
		/// </summary>
		public static IObservable<string> OnValueChangeAsObservable(this InputField inputField)
		{
			return new AnonymousObservable<string>(o =>
			{
				o.OnNext(inputField.text);
				UnityAction<string> handler = o.OnNext;
				inputField.onValueChanged.AddListener(handler);
				return new ActionDisposable(() => inputField.onValueChanged.RemoveListener(handler));
			});
		}
	}
}
