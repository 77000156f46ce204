using Prinemex.PCL.Core.Network;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// POSTs the e-mail and the portal token; the answer carries the device secret and the role.
    /// </summary>
    public class ActivationRequest : Request<ActivationTransport>
    {
        public ActivationRequest(string mail, string token)
        {
            Type = RequestType.POST;
            UrlTemplate = "/api/mobile/activate";
            Content = new CredentialsTransport { Mail = mail, Token = token };
        }
    }

    /// <summary>
    /// POSTs the activation name and secret; the session then rides on the cookie.
    /// </summary>
    public class AuthenticationRequest : Request
    {
        public AuthenticationRequest(string mail, string token)
        {
            Type = RequestType.POST;
            UrlTemplate = "/api/mobile/authenticate";
            Content = new CredentialsTransport { Mail = mail, Token = token };
        }
    }
}
