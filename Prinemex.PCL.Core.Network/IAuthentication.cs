/*
 * Applies credentials to a request's client and source and returns the pair to use.
 */
namespace Prinemex.PCL.Core.Network
{
	public interface IAuthentication
	{
		AuthenticationResult Authenticate(AuthenticationArgs args);
	}
}
