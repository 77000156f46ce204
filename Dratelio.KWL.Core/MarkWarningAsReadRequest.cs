/*
 * Describes the PUT request that tells the server one warning has been read.
 */
using Prinemex.PCL.Core.Network;
using System;

namespace Dratelio.KWL.Core
{
    public class MarkWarningAsReadRequest : Request<bool>
    {
        public MarkWarningAsReadRequest(string id)
        {
            Type = RequestType.PUT;
            UrlTemplate = "/api/mobile/warnings/read";
            // The id is sent wrapped in a PropertiesWrapper, and a null id throws
            // NullReferenceException here.
            Content = new PropertiesWrapper<string>(id.ToString());
        }
    }
}
