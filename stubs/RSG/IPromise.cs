// Stand-in for RSG promises (2014 layout, namespace RSG.Utils): the promise interface.
using System;

namespace RSG.Utils
{
	/// <summary>
	/// A value that arrives later. Handlers run synchronously when it is resolved, or at once when
	/// it already is.
	/// </summary>
	public interface IPromise<T>
	{
		/// <summary>Runs onResolved with the value once the promise is resolved.</summary>
		IPromise<T> Done(Action<T> onResolved);

		/// <summary>Starts the next asynchronous step with the value; resolves with that step's value.</summary>
		IPromise<U> Then<U>(Func<T, IPromise<U>> next);
	}
}
