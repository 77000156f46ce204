/*
 * Sends communication through one of two clients, chosen by IPlatformConfiguration.ProductiveMode
 * each time it is read. In productive mode requests go to the CommunicationClient; otherwise they
 * go to the MemoryCommunicationClient. Measurement events from both clients are forwarded, but
 * only from the client that matches the current mode. BaseUrl and DefaultRequestHeaders come from
 * the productive client in either mode, and DownloadAsync throws.
 */
using Prinemex.PCL.Core.Network;
using System;
using System.Net;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Dratelio.KWL.Core
{
    class ProductiveFacadeCommunicationClient : ICommunicationClient
    {
        private readonly IPlatformConfiguration _platformConfiguration;
        private readonly ICommunicationClient _productiveCommunicationClient;
        private readonly ICommunicationClient _nonProductiveCommunicationClient;

        /// <summary>
        /// The mode is read on every access, so flipping ProductiveMode redirects the next call
        /// without rebuilding this object.
        /// </summary>
        private ICommunicationClient Current { get { return _platformConfiguration.ProductiveMode ? _productiveCommunicationClient : _nonProductiveCommunicationClient; } }

        /// <summary>
        /// This returns the productive client's address even while requests are going to the
        /// in-memory client.
        /// </summary>
        public Uri BaseUrl {  get { return _productiveCommunicationClient.BaseUrl; } }

        public event EventHandler<CommunicationMeasurementEventArgs> Measurement;

        public ProductiveFacadeCommunicationClient(IPlatformConfiguration platformConfiguration, CommunicationClient productiveCommunicationClient, MemoryCommunicationClient nonProductiveCommunicationClient)
        {
            _platformConfiguration = platformConfiguration;
            _productiveCommunicationClient = productiveCommunicationClient;
            _nonProductiveCommunicationClient = nonProductiveCommunicationClient;

            // Each subscription tags events with their origin, so HandleMeasurement can compare it
            // against the current mode.
            _productiveCommunicationClient.Measurement += (sender, e) => HandleMeasurement(true, e);
            _nonProductiveCommunicationClient.Measurement += (sender, e) => HandleMeasurement(false, e);
        }

        public Task<Tuple<HttpStatusCode, string>> ExecuteAsync(RequestType type, string url, string content)
        {
            return Current.ExecuteAsync(type, url, content);
        }

        public HttpRequestHeaders DefaultRequestHeaders { get { return _productiveCommunicationClient.DefaultRequestHeaders; } }

        public Task<HttpStatusCode> DownloadAsync(string url, string path, string fileName, Action<DownloadProgressInformation> progressAction)
        {
            // Downloads cannot go through this client; every call throws NotImplementedException.
            throw new NotImplementedException("ProductiveFacadeCommunicationClient does not implement DownloadAsync");
        }

        private void HandleMeasurement(bool productive, CommunicationMeasurementEventArgs args)
        {
            // In productive mode an event from the in-memory client arrives with productive false,
            // fails the comparison, and is dropped. The null check skips raising the event when
            // nothing is subscribed.
            if (_platformConfiguration.ProductiveMode == productive && Measurement != null)
            {
                Measurement(this, args);
            }
        }
    }
}
