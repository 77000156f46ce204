/*
 * Classifies communication failures as unknown, network-level or protocol-level.
 */
namespace Prinemex.PCL.Core.Network
{
	public enum CommunicationExceptionCode
	{
		Unknown, Network, Protocol
	}
}
