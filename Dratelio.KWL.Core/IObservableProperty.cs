using System;

namespace Dratelio.KWL.Core
{
	public interface IObservableProperty<T>
		: IObservableValue<T>
	{
		/// <summary>
		/// A failure in set is reported through this event, not thrown to the caller of TrySet.
		/// </summary>
		event EventHandler<TrySetFailedEventArgs<T>> TrySetFailed;

		/// <summary>
		/// Name of the property, e.g. "ControlModeData"
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Try set the value. The observable property is initialized with a decorated element (e.g. with a disk cache).
		/// If the element throws an exception during value setting, an event is triggered to enable error handling in 
		/// decorating layers.
		/// </summary>
		void TrySet (T value);
	}
}
