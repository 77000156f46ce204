/*
 * Readable value that also raises ValueChanged with EventArgs of its type.
 */
using System;
using Prinemex.PCL.Core.Utils;

namespace Dratelio.KWL.Core
{
	public interface IObservableValue <T>
		: IReadableValue<T>
	{
		event EventHandler<EventArgs<T>> ValueChanged;
	}
}
