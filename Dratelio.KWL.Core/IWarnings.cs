using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dratelio.KWL.Core
{
	/// <summary>
	/// Observable warning list, a query for unread warnings and an async mark-as-read attempt.
	/// </summary>
	public interface IWarnings
	{
		IObservableValue<IEnumerable<Warning>> Warnings { get; }
		Task<bool> TryMarkAsReadAsync(Warning warning);
		IEnumerable<Warning> GetUnreadWarnings();
	}
}
