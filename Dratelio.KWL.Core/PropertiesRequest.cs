using System.Collections.Generic;
using Prinemex.PCL.Core.Network;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// Values by property name, as the service sends and takes them.
    /// </summary>
    public class PropertiesTransport : Dictionary<string, object>
    {
    }

    /// <summary>
    /// GETs the values of one scope, e.g. "/api/mobile/temperature".
    /// </summary>
    public class LoadPropertiesRequest : Request<PropertiesTransport>
    {
        public LoadPropertiesRequest(Scope scope)
        {
            Type = RequestType.GET;
            UrlTemplate = "/api/mobile/{0}";
            Arguments = new object[] { scope.ToString().ToLowerInvariant() };
        }
    }

    /// <summary>
    /// PUTs new values of one scope, wrapped as {"properties": {"Name": value}}.
    /// </summary>
    public class SetPropertiesRequest : Request
    {
        public SetPropertiesRequest(Scope scope, PropertiesTransport properties)
        {
            Type = RequestType.PUT;
            UrlTemplate = "/api/mobile/{0}";
            Arguments = new object[] { scope.ToString().ToLowerInvariant() };
            Content = new PropertiesWrapper<PropertiesTransport>(properties);
        }
    }
}
