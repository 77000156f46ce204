/*
 * Passes a Request to FilterAsync and yields the resulting Response.
 */
using System.Threading.Tasks;

namespace Prinemex.PCL.Core.Network
{
	public interface ICommunicationFilterAccess
	{
		Task<Response> FilterAsync(Request request);
	}
}
