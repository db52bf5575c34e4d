// Stand-in for RSG promises (2014 layout, namespace RSG.Utils): a promise resolved by its owner.
using System;
using System.Collections.Generic;

namespace RSG.Utils
{
	/// <summary>
	/// A promise its creator resolves with Resolve. Rejection is not part of this stand-in: a
	/// promise that never resolves simply never runs its handlers.
	/// </summary>
	public class Promise<T> : IPromise<T>
	{
		private bool _isResolved;
		private T _value;
		private List<Action<T>> _handlers = new List<Action<T>>();

		public Promise()
		{
		}

		/// <summary>Stores the value and runs the waiting Done handlers, in the order they were added.</summary>
		public void Resolve(T value)
		{
			if (_isResolved)
			{
				throw new InvalidOperationException("Attempt to resolve a promise that is already resolved");
			}
			_isResolved = true;
			_value = value;

			List<Action<T>> handlers = _handlers;
			_handlers = null;
			foreach (Action<T> handler in handlers)
			{
				handler(value);
			}
		}

		public IPromise<T> Done(Action<T> onResolved)
		{
			if (_isResolved)
			{
				onResolved(_value);
			}
			else
			{
				_handlers.Add(onResolved);
			}
			return this;
		}

		public IPromise<U> Then<U>(Func<T, IPromise<U>> next)
		{
			Promise<U> result = new Promise<U>();
			Done(value => next(value).Done(nextValue => result.Resolve(nextValue)));
			return result;
		}

		/// <summary>
		/// Resolves with every promise's value, in the order given, once all of them are resolved
		/// (at once when none are given); never when one of them never resolves.
		/// </summary>
		public static IPromise<IEnumerable<T>> All(params IPromise<T>[] promises)
		{
			Promise<IEnumerable<T>> result = new Promise<IEnumerable<T>>();
			T[] values = new T[promises.Length];
			int remaining = promises.Length;
			if (remaining == 0)
			{
				result.Resolve(values);
				return result;
			}
			for (int i = 0; i < promises.Length; i++)
			{
				int index = i;
				promises[i].Done(value =>
				{
					values[index] = value;
					remaining--;
					if (remaining == 0)
					{
						result.Resolve(values);
					}
				});
			}
			return result;
		}
	}
}
