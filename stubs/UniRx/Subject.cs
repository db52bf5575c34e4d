// Stand-in for UniRx (reactive extensions for Unity): Subject, Unit and the internal observer plumbing.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace UniRx
{
	/// <summary>
	/// The value-less element of OnClickAsObservable and UpdateAsObservable.
	/// </summary>
	public struct Unit
	{
		public override string ToString()
		{
			return "()";
		}
	}

	/// <summary>
	/// Pushes every OnNext to its current subscribers. Dispose drops the subscribers without
	/// completing them; the subject can't be used afterwards.
	/// </summary>
	public class Subject<T> : IObservable<T>, IObserver<T>, IDisposable
	{
		private readonly ObserverList<T> _observers = new ObserverList<T>();
		private bool _isDisposed;

		public Subject()
		{
		}

		public void OnNext(T value)
		{
			ThrowIfDisposed();
			_observers.OnNext(value);
		}

		public void OnError(Exception error)
		{
			ThrowIfDisposed();
			_observers.OnError(error);
		}

		public void OnCompleted()
		{
			ThrowIfDisposed();
			_observers.OnCompleted();
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			ThrowIfDisposed();
			return _observers.Add(observer);
		}

		public void Dispose()
		{
			_isDisposed = true;
			_observers.Clear();
		}

		private void ThrowIfDisposed()
		{
			if (_isDisposed)
			{
				throw new ObjectDisposedException("Subject");
			}
		}
	}

	/// <summary>
	/// The subscribers of one source. Notifications go to a snapshot, so a subscriber may
	/// subscribe or unsubscribe while one is delivered. Once stopped, a late subscriber gets
	/// the end at once.
	/// </summary>
	internal sealed class ObserverList<T>
	{
		private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
		private bool _isStopped;
		private Exception _error;

		public IDisposable Add(IObserver<T> observer)
		{
			if (_isStopped)
			{
				if (_error != null)
				{
					observer.OnError(_error);
				}
				else
				{
					observer.OnCompleted();
				}
				return ActionDisposable.Empty;
			}
			_observers.Add(observer);
			return new ActionDisposable(() => _observers.Remove(observer));
		}

		public void OnNext(T value)
		{
			if (_isStopped || _observers.Count == 0)
			{
				return;
			}
			foreach (IObserver<T> observer in _observers.ToArray())
			{
				observer.OnNext(value);
			}
		}

		public void OnError(Exception error)
		{
			if (_isStopped)
			{
				return;
			}
			_isStopped = true;
			_error = error;
			IObserver<T>[] observers = _observers.ToArray();
			_observers.Clear();
			foreach (IObserver<T> observer in observers)
			{
				observer.OnError(error);
			}
		}

		public void OnCompleted()
		{
			if (_isStopped)
			{
				return;
			}
			_isStopped = true;
			IObserver<T>[] observers = _observers.ToArray();
			_observers.Clear();
			foreach (IObserver<T> observer in observers)
			{
				observer.OnCompleted();
			}
		}

		public void Clear()
		{
			_observers.Clear();
		}
	}

	/// <summary>
	/// Runs its action on the first Dispose only.
	/// </summary>
	internal sealed class ActionDisposable : IDisposable
	{
		public static readonly IDisposable Empty = new ActionDisposable(null);

		private Action _dispose;

		public ActionDisposable(Action dispose)
		{
			_dispose = dispose;
		}

		public void Dispose()
		{
			Action dispose = _dispose;
			_dispose = null;
			if (dispose != null)
			{
				dispose();
			}
		}
	}

	/// <summary>
	/// Marks a subscription as ended; timers and pollers check it and stop.
	/// </summary>
	internal sealed class CancelFlag : IDisposable
	{
		public bool IsCancelled;

		public void Dispose()
		{
			IsCancelled = true;
		}
	}

	internal sealed class AnonymousObserver<T> : IObserver<T>
	{
		private readonly Action<T> _onNext;
		private readonly Action<Exception> _onError;
		private readonly Action _onCompleted;

		public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			_onNext = onNext;
			_onError = onError;
			_onCompleted = onCompleted;
		}

		public void OnNext(T value)
		{
			_onNext(value);
		}

		public void OnError(Exception error)
		{
			_onError(error);
		}

		public void OnCompleted()
		{
			_onCompleted();
		}

		/// <summary>
		/// An error nobody handles is thrown, as UniRx's Subscribe(onNext) does.
		/// </summary>
		public static void Rethrow(Exception error)
		{
			ExceptionDispatchInfo.Capture(error).Throw();
		}

		public static void Nothing()
		{
		}
	}

	/// <summary>
	/// An observable made from a subscribe function. Each subscriber is wrapped so that it gets
	/// nothing after its end or its Dispose, and the upstream subscription is dropped as soon as
	/// the sequence ends (also when it ends while it is being subscribed).
	/// </summary>
	internal sealed class AnonymousObservable<T> : IObservable<T>
	{
		private readonly Func<IObserver<T>, IDisposable> _subscribe;

		public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
		{
			_subscribe = subscribe;
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			AutoDetachObserver<T> sink = new AutoDetachObserver<T>(observer);
			sink.SetUpstream(_subscribe(sink));
			return sink;
		}
	}

	internal sealed class AutoDetachObserver<T> : IObserver<T>, IDisposable
	{
		private readonly IObserver<T> _observer;
		private IDisposable _upstream;
		private bool _isStopped;

		public AutoDetachObserver(IObserver<T> observer)
		{
			_observer = observer;
		}

		public void SetUpstream(IDisposable upstream)
		{
			if (upstream == null)
			{
				return;
			}
			if (_isStopped)
			{
				upstream.Dispose();
			}
			else
			{
				_upstream = upstream;
			}
		}

		public void OnNext(T value)
		{
			if (!_isStopped)
			{
				_observer.OnNext(value);
			}
		}

		public void OnError(Exception error)
		{
			if (_isStopped)
			{
				return;
			}
			_isStopped = true;
			try
			{
				_observer.OnError(error);
			}
			finally
			{
				Dispose();
			}
		}

		public void OnCompleted()
		{
			if (_isStopped)
			{
				return;
			}
			_isStopped = true;
			try
			{
				_observer.OnCompleted();
			}
			finally
			{
				Dispose();
			}
		}

		public void Dispose()
		{
			_isStopped = true;
			IDisposable upstream = _upstream;
			_upstream = null;
			if (upstream != null)
			{
				upstream.Dispose();
			}
		}
	}
}
