/*
 * Builds the POST request that carries contact info, with the transport object nested under a JSON
 * "properties" key.
 */
using Prinemex.PCL.Core.Network;
using System;

namespace Dratelio.KWL.Core
{
    public class PropertiesWrapper<T>
    {
        /// <summary>
        /// Newtonsoft serializes this private field because of the attribute, so the body is
        /// {"properties": &lt;content&gt;}.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("properties")]
        T _content;

        public PropertiesWrapper(T content)
        {
            _content = content;
        }
    }

    public class ContactInfoRequest : Request<bool>
    {
        public ContactInfoRequest(ContactInfoTransport info)
        {
            Type = RequestType.POST;
            UrlTemplate = "/api/mobile/sendmail";
            Content = new PropertiesWrapper<ContactInfoTransport>(info);
        }
    }
}
