/*
 * Internal side of an observable property, with a writable Value, a ValueTriedToSet event and a
 * hook to report failed sets.
 */
using System;
using Prinemex.PCL.Core.Utils;

namespace Dratelio.KWL.Core
{
	internal interface IInternalObservableProperty<T>
		: IObservableProperty<T>
	{
		event EventHandler<EventArgs<T>> ValueTriedToSet;

		T Value { get; set; }

		void NotifyTrySetFailed (T value, Exception cause);
	}
}
