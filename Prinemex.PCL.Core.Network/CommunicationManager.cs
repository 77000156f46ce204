using System;
using System.Net;
using System.Threading.Tasks;
using Prinemex.PCL.Core.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prinemex.PCL.Core.Network
{
    /// <summary>
    /// Sends requests through a filter chain and turns every failure into a ProtocolException or
    /// CommunicationException, so callers never see other exception types.
    /// </summary>
    public class CommunicationManager : ICommunicationManager, ICommunicationFilterAccess
    {
        private readonly ICommunicationClient _communicationClient;
        private readonly INetworkConnection _networkConnection;
        private readonly CommunicationFilterChain _filters;

        public CommunicationManager(ICommunicationClient communicationClient, INetworkConnection networkConnection)
        {
            _communicationClient = communicationClient;
            _networkConnection = networkConnection;

            // The chain is given this manager so the last step of filtering ends in FilterAsync,
            // which does the actual HTTP call.
            _filters = new CommunicationFilterChain(this);
        }

        public System.Collections.Generic.ICollection<ICommunicationFilter> Filters
        {
            get
            {
                return _filters;
            }
        }

        private NetworkConnectionType NetworkConnectionType
        {
            get
            {
                // Without a network checker the type is UNKNOWN, which never blocks a request;
                // only NONE stops it early.
                return _networkConnection != null ? _networkConnection.NetworkConnectionType : NetworkConnectionType.UNKNOWN;
            }
        }

        public async Task RequestAsync(Request request)
        {
            Preconditions.CheckNotNull(request);

            await RequestResponseAsync(request);
        }

        public async Task<T> RequestAsync<T>(Request request)
        {
            Preconditions.CheckNotNull(request);

            Response response = await RequestResponseAsync(request);
            // A response without a "data" property has nothing to convert, so it is a protocol
            // fault like a response without content.
            if (response.Data == null)
                throw new CommunicationException(CommunicationExceptionCode.Protocol,
                    "The response carried no data, the server maybe didn't follow the protocol.");
            return response.Data.ToObject<T>();
        }

        public Task<T> RequestAsync<T>(Request<T> request)
        {
            return RequestAsync<T>((Request) request);
        }

        public async Task<Response> RequestResponseAsync(Request request)
        {
            Preconditions.CheckNotNull(request);

            // Fails fast before any filter runs, so filters never see a request that cannot be
            // sent.
            if (NetworkConnectionType == NetworkConnectionType.NONE)
            {
                throw new CommunicationException(CommunicationExceptionCode.Network,
                    "The device seems not to be connected with any kind of network.");
            }

            try
            {
                return await _filters.FilterAsync(request);
            }
            catch (Exception exception)
            {
                // We just catch and re-throw Protocol exceptions to make sure the user will only see CommunicationExceptions in his code because we do not expect other problems than communication problems.

                if (exception is ProtocolException || exception is CommunicationException)
                    throw;

                throw new CommunicationException(CommunicationExceptionCode.Unknown,
                    "An unknown error happened and we do not know where or what to do.", exception);
            }
        }

        /// <summary>
        /// Final step of the filter chain: build URL and body, send, then split the JSON envelope
        /// into status fields and the "data" payload.
        /// </summary>
        public async Task<Response> FilterAsync(Request request)
        {
            // We do this extra construction to make it possible to filter build urls and content body later.

            // Build the url.
            string url = BuildURL(request);

            // Encode request body.
            string content = EncodeContent(request);

            Tuple<HttpStatusCode, string> httpResponse = await _communicationClient.ExecuteAsync(request.Type, url, content);

            // A 500 with an empty body gets protocol code "0" because there is no envelope to read
            // a status from.
            if (httpResponse.Item1 == HttpStatusCode.InternalServerError &&
                string.IsNullOrEmpty(httpResponse.Item2))
            {
                throw new ProtocolException(HttpStatusCode.InternalServerError, "0",
                    "A serious error brought the server into trouble due to that it was not possible to determine the exact cause on this client.");
            }
            else if (string.IsNullOrEmpty(httpResponse.Item2))
            {
                throw new CommunicationException(CommunicationExceptionCode.Protocol,
                    "The response was suspected to have some content but hadn't, the server maybe didn't followed the protocol.");
            }

            // Extract data from received JSON code.
            JObject responseObject = JObject.Parse(httpResponse.Item2);

            // Extract data as it will contain request type specific information from origin and construct processable wrappers.
            JProperty data = responseObject.Property("data");
            // Removing "data" before deserializing leaves only the status fields, so RawResponse
            // never has to parse the type-specific payload.
            if (data != null)
                data.Remove();

            // Parse the remaining object where the protocol specific information are left.
            RawResponse rawResponse = JsonConvert.DeserializeObject<RawResponse>(responseObject.ToString());

            // Process the first wrapper of the content there we can distinguish if the content is valid or not. If not it will throw a ProtocolException because the user would keep nothing useable in his hand if continued.
            // Protocol exceptions is there also to define the behavior of a successful while not regular ending operation e.g. user not logged in or a not found page.
            if (httpResponse.Item1 != HttpStatusCode.OK)
            {
                // Any non-200 status is raised even when the body parsed, carrying the server's
                // own status code and message.
                throw new ProtocolException(httpResponse.Item1, rawResponse.StatusCode,
                    rawResponse.StatusMessage);
            }

            return new Response(httpResponse.Item1, rawResponse.StatusCode, rawResponse.StatusMessage,
                data != null ? data.Value : null);
        }

        private string BuildURL(Request request)
        {
            // With no arguments the template is used as is, so braces in it are not treated as
            // placeholders; with arguments, e.g. "item/{0}" and 5 gives "item/5".
            string url = request.Arguments == null ? request.UrlTemplate : string.Format(request.UrlTemplate, request.Arguments);
            return url ?? string.Empty;
        }

        private string EncodeContent(Request request)
        {
            // A null Content sends no body rather than the JSON text "null".
            return request.Content != null ? JsonConvert.SerializeObject(request.Content) : null;
        }
    }

    public class ProtocolException : Exception
    {
        /// <summary>
        /// Example: 404, "12", "missing" gives "Communication failed with NotFound.12: 'missing'".
        /// </summary>
        private static readonly string MESSAGE_FORMAT = "Communication failed with {0}.{1}: '{2}'";

        public ProtocolException(HttpStatusCode httpStatusCode, string message)
            : this(httpStatusCode, "0", message)
        {
        }

        public ProtocolException(HttpStatusCode httpStatusCode, string protocolStatusCode, string message) :
            base(string.Format(MESSAGE_FORMAT, httpStatusCode, protocolStatusCode, message))
        {
            HttpStatusCode = httpStatusCode;
            ProtocolStatusCode = protocolStatusCode;
        }

        public ProtocolException(HttpStatusCode httpStatusCode, string protocolStatusCode, string message, Exception innerException) :
            base(string.Format(MESSAGE_FORMAT, httpStatusCode, protocolStatusCode, message), innerException)
        {
            HttpStatusCode = httpStatusCode;
            ProtocolStatusCode = protocolStatusCode;
        }

        public HttpStatusCode HttpStatusCode { get; private set; }

        public string ProtocolStatusCode { get; private set; }
    }

    /// <summary>
    /// Status envelope left after "data" is removed; both fields are null when the server omits
    /// them.
    /// </summary>
    internal class RawResponse
    {
        [JsonProperty("status")]
        public string StatusCode { get; set; }

        [JsonProperty("msg")]
        public string StatusMessage { get; set; }
    }
}
