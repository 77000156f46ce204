/*
 * HTTP methods that ICommunicationClient.ExecuteAsync can send.
 */
namespace Prinemex.PCL.Core.Network
{
	public enum RequestType
	{
		GET, PUT, POST, DELETE
	}
}
