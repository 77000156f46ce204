using System.Collections.Generic;
using System.Threading.Tasks;

namespace Prinemex.PCL.Core.Network
{
	/// <summary>
	/// Layer that uses a stack of filters to communicate via HTTP and to after and before processess.
	/// </summary>
	public interface ICommunicationManager
	{
		/// <summary>
		/// The filters run around each request.
		/// </summary>
		ICollection<ICommunicationFilter> Filters { get; }

		Task RequestAsync(Request request);

		/// <summary>
		/// These overloads return the response mapped to T.
		/// </summary>
		Task<T> RequestAsync<T>(Request request);

		Task<T> RequestAsync<T>(Request<T> request);

		Task<Response> RequestResponseAsync(Request request);
	}
}
