using System;
using System.Threading.Tasks;

namespace Prinemex.PCL.Core.Network
{
	/// <summary>
	/// Layer that might modify a <see cref="Request"/> and/or <see cref="Response"/>.
	/// </summary>
	public interface ICommunicationFilter
	{
		/// <summary>
		/// Calls nextFilter to pass the request further down the chain, or returns a response
		/// without calling it.
		/// </summary>
		Task<Response> FilterAsync(Request request, Func<Request, Task<Response>> nextFilter);
	}
}
