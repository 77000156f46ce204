/*
 * Immutable result that holds the HTTP status, a protocol-level status code and message as
 * strings, and the JSON payload, all set once in the constructor.
 */
using System.Net;
using Newtonsoft.Json.Linq;

namespace Prinemex.PCL.Core.Network {
	public class Response {
		public Response(HttpStatusCode httpStatusCode, string protocolStatusCode, string protocolStatusMessage, JToken data) {
			this.HttpStatusCode = httpStatusCode;
			this.ProtocolStatusCode = protocolStatusCode;
			this.ProtocolStatusMessage = protocolStatusMessage;
			this.Data = data;
		}

		public HttpStatusCode HttpStatusCode { get; private set; }
		public string ProtocolStatusCode { get; private set; }
		public string ProtocolStatusMessage { get; private set; }
		public JToken Data { get; private set; }
	}
}
