// Stand-in for UniRx (reactive extensions for Unity): Observable.Interval and the operators the game calls.
using System;

namespace UniRx
{
	/// <summary>
	/// Interval and the extension methods on System.IObservable. Time operators wait on the main
	/// thread in scaled time (MainThreadDispatcher), so they stall while Time.timeScale is 0.
	/// </summary>
	public static partial class Observable
	{
		/// <summary>
		/// 0, 1, 2... one value per period, the first after one period, until disposed.
		/// </summary>
		public static IObservable<long> Interval(TimeSpan period)
		{
			return new AnonymousObservable<long>(o =>
			{
				CancelFlag cancel = new CancelFlag();
				long count = 0;
				MainThreadDispatcher.Repeat((float)period.TotalSeconds, cancel, () => o.OnNext(count++));
				return cancel;
			});
		}

		/// <summary>
		/// The only Subscribe overload the game uses. An error that reaches it is thrown.
		/// </summary>
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(new AnonymousObserver<T>(onNext, AnonymousObserver<T>.Rethrow, AnonymousObserver<T>.Nothing));
		}

		public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
		{
			return new AnonymousObservable<TR>(o => source.Subscribe(new AnonymousObserver<T>(
				x => o.OnNext(selector(x)), o.OnError, o.OnCompleted)));
		}

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return new AnonymousObservable<T>(o => source.Subscribe(new AnonymousObserver<T>(
				x =>
				{
					if (predicate(x))
					{
						o.OnNext(x);
					}
				},
				o.OnError, o.OnCompleted)));
		}

		/// <summary>
		/// Passes the first value, then completes and drops the source. It does not block. A
		/// source that ends empty just completes.
		/// </summary>
		public static IObservable<T> First<T>(this IObservable<T> source)
		{
			return new AnonymousObservable<T>(o => source.Subscribe(new AnonymousObserver<T>(
				x =>
				{
					o.OnNext(x);
					o.OnCompleted();
				},
				o.OnError, o.OnCompleted)));
		}

		/// <summary>
		/// Passes values while the predicate holds and completes when it first fails.
		/// </summary>
		public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return new AnonymousObservable<T>(o => source.Subscribe(new AnonymousObserver<T>(
				x =>
				{
					if (predicate(x))
					{
						o.OnNext(x);
					}
					else
					{
						o.OnCompleted();
					}
				},
				o.OnError, o.OnCompleted)));
		}

		public static IObservable<T> StartWith<T>(this IObservable<T> source, T value)
		{
			return new AnonymousObservable<T>(o =>
			{
				o.OnNext(value);
				return source.Subscribe(o);
			});
		}

		/// <summary>
		/// Shifts every value, and the end, by dueTime of scaled time.
		/// </summary>
		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return new AnonymousObservable<T>(o =>
			{
				float seconds = (float)dueTime.TotalSeconds;
				CancelFlag cancel = new CancelFlag();
				int pending = 0;
				bool completed = false;
				IDisposable upstream = source.Subscribe(new AnonymousObserver<T>(
					x =>
					{
						pending++;
						MainThreadDispatcher.After(seconds, cancel, () =>
						{
							pending--;
							o.OnNext(x);
							if (completed && pending == 0)
							{
								o.OnCompleted();
							}
						});
					},
					o.OnError,
					() => MainThreadDispatcher.After(seconds, cancel, () =>
					{
						completed = true;
						if (pending == 0)
						{
							o.OnCompleted();
						}
					})));
				return new ActionDisposable(() =>
				{
					cancel.Dispose();
					upstream.Dispose();
				});
			});
		}

		/// <summary>
		/// Passes a value, then drops values for dueTime of scaled time.
		/// </summary>
		public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return new AnonymousObservable<T>(o =>
			{
				float seconds = (float)dueTime.TotalSeconds;
				CancelFlag cancel = new CancelFlag();
				bool open = true;
				IDisposable upstream = source.Subscribe(new AnonymousObserver<T>(
					x =>
					{
						if (!open)
						{
							return;
						}
						open = false;
						o.OnNext(x);
						MainThreadDispatcher.After(seconds, cancel, () => open = true);
					},
					o.OnError, o.OnCompleted));
				return new ActionDisposable(() =>
				{
					cancel.Dispose();
					upstream.Dispose();
				});
			});
		}

		public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source)
		{
			return new ReactiveProperty<T>(source);
		}

		public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source)
		{
			return new ReadOnlyReactiveProperty<T>(source);
		}
	}
}
