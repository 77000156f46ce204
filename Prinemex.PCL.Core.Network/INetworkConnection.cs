/*
 * Reports the current network connection kind from a fixed set.
 */
namespace Prinemex.PCL.Core.Network
{
	public enum NetworkConnectionType
	{
		UNKNOWN, NONE, WAN, WIFI
	}

	public interface INetworkConnection
	{
		NetworkConnectionType NetworkConnectionType
		{
			get;
		}
	}
}
