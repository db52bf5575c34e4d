// Stand-in for UniRx (reactive extensions for Unity): ReactiveProperty, ReadOnlyReactiveProperty and ReactiveCollection.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UniRx
{
	/// <summary>
	/// A value that notifies its subscribers when it changes. Subscribing pushes the current
	/// value at once; setting an equal value notifies nobody. Value is a real property because
	/// GoKit tweens it by name.
	/// </summary>
	public class ReactiveProperty<T> : IObservable<T>
	{
		private static readonly IEqualityComparer<T> Comparer = EqualityComparer<T>.Default;

		private readonly ObserverList<T> _observers = new ObserverList<T>();
		private T _value;

		public ReactiveProperty()
			: this(default(T))
		{
		}

		public ReactiveProperty(T initialValue)
		{
			_value = initialValue;
		}

		/// <summary>
		/// Follows the source (ToReactiveProperty): each value it sends is set.
		/// </summary>
		internal ReactiveProperty(IObservable<T> source)
		{
			source.Subscribe(new AnonymousObserver<T>(x => Value = x, AnonymousObserver<T>.Rethrow, AnonymousObserver<T>.Nothing));
		}

		public T Value
		{
			get { return _value; }
			set
			{
				if (Comparer.Equals(_value, value))
				{
					return;
				}
				_value = value;
				_observers.OnNext(value);
			}
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			IDisposable subscription = _observers.Add(observer);
			observer.OnNext(_value);
			return subscription;
		}

		public override string ToString()
		{
			return _value == null ? "null" : _value.ToString();
		}
	}

	/// <summary>
	/// The latest value of a source. Subscribing pushes that value (once the source has sent
	/// one), then every change.
	/// </summary>
	public class ReadOnlyReactiveProperty<T> : IObservable<T>
	{
		private static readonly IEqualityComparer<T> Comparer = EqualityComparer<T>.Default;

		private readonly ObserverList<T> _observers = new ObserverList<T>();
		private T _value;
		private bool _hasValue;

		internal ReadOnlyReactiveProperty(IObservable<T> source)
		{
			source.Subscribe(new AnonymousObserver<T>(OnSourceNext, _observers.OnError, _observers.OnCompleted));
		}

		private void OnSourceNext(T value)
		{
			if (_hasValue && Comparer.Equals(_value, value))
			{
				return;
			}
			_hasValue = true;
			_value = value;
			_observers.OnNext(value);
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			IDisposable subscription = _observers.Add(observer);
			if (_hasValue)
			{
				observer.OnNext(_value);
			}
			return subscription;
		}
	}

	/// <summary>
	/// A collection that reports additions and count changes. Nothing is replayed to a new
	/// subscriber.
	/// </summary>
	public class ReactiveCollection<T> : Collection<T>
	{
		private readonly ObserverList<CollectionAddEvent<T>> _addObservers = new ObserverList<CollectionAddEvent<T>>();
		private readonly ObserverList<int> _countObservers = new ObserverList<int>();

		public ReactiveCollection()
		{
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			_addObservers.OnNext(new CollectionAddEvent<T>(item));
			_countObservers.OnNext(Count);
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			_countObservers.OnNext(Count);
		}

		protected override void ClearItems()
		{
			int before = Count;
			base.ClearItems();
			if (before > 0)
			{
				_countObservers.OnNext(Count);
			}
		}

		public IObservable<CollectionAddEvent<T>> ObserveAdd()
		{
			return new AnonymousObservable<CollectionAddEvent<T>>(o => _addObservers.Add(o));
		}

		/// <summary>
		/// Fires on later changes only, unless notifyCurrentCount asks for the count at subscribe.
		/// </summary>
		public IObservable<int> ObserveCountChanged(bool notifyCurrentCount = false)
		{
			return new AnonymousObservable<int>(o =>
			{
				if (notifyCurrentCount)
				{
					o.OnNext(Count);
				}
				return _countObservers.Add(o);
			});
		}
	}

	/// <summary>
	/// One addition to a ReactiveCollection.
	/// </summary>
	public struct CollectionAddEvent<T>
	{
		private readonly T _value;

		internal CollectionAddEvent(T value)
		{
			_value = value;
		}

		public T Value
		{
			get { return _value; }
		}
	}
}
