/*
 * Sends JSON requests and file downloads through one HttpClient bound to a fixed base address.
 * ExecuteAsync and DownloadAsync both strip a leading slash from the URL, then call
 * GetResponseAsync, which picks the HTTP verb. ExecuteAsync reads the whole body as a string,
 * raises Measurement and returns the status with the body without throwing on error statuses.
 * DownloadAsync streams the body into a new local file and reports progress per chunk. The handler
 * and client, with their cookies and default headers, are shared by every call on the instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Prinemex.PCL.Core.Utils;
using MetroLog;
using PCLStorage;

namespace Prinemex.PCL.Core.Network {
    public class CommunicationClient : ICommunicationClient {
        #region Fields

        /// <summary>
        /// Always ends with "/", so that relative paths resolve beneath the base path instead of
        /// replacing its last segment.
        /// </summary>
        private readonly Uri _address;
        private readonly HttpClientHandler _handler;
        private readonly HttpClient _client;

        #endregion

        #region Events

        public event EventHandler<CommunicationMeasurementEventArgs> Measurement;

        #endregion

        #region Constructors

        public CommunicationClient(string address, TimeSpan? timeout = null) {
            Preconditions.CheckArgument(!string.IsNullOrEmpty(address), "address");

            this._address = new Uri(this.NormalizeBaseAddress(address));
            // Cookies set by one response are sent with later requests from this instance.
            this._handler = new HttpClientHandler { UseCookies = true };

            this._client = new HttpClient(_handler);
            this._client.BaseAddress = this._address;

            // Without a value the HttpClient default timeout applies.
            if (timeout.HasValue) {
                this._client.Timeout = timeout.Value;
            }
        }

        #endregion

        #region Properties

        public Uri BaseUrl {
            // Returns a new Uri each time, so callers never get the stored field.
            get { return new Uri(_address.AbsoluteUri); }
        }

        /// <summary>
        /// Headers added here are sent with every request this client makes.
        /// </summary>
        public HttpRequestHeaders DefaultRequestHeaders {
            get {
                return this._client == null ? null : this._client.DefaultRequestHeaders;
            }
        }
        #endregion

        #region Methods
        private static readonly ILogger Log = LogManagerFactory.DefaultLogManager.GetLogger<CommunicationClient>();

        /// <summary>
		/// Executes an asynchronous request for an end point and returns the status code and content
		/// </summary>
		/// <param name="type">Request type</param>
		/// <param name="url">URL to request</param>
		/// <param name="content">Content to send in request</param>
		/// <returns>Task returning the status code and content</returns>
		public async Task<Tuple<HttpStatusCode, string>> ExecuteAsync(RequestType type, string url, string content) {
            url = this.NormalizeRelativeAddress(url);

            // The url is normalized a second time for the request only, so "//x" is sent as "x"
            // while the measurement below reports "/x".
            var response = await this.GetResponseAsync(type, this.NormalizeRelativeAddress(url), content);
            // Non-success statuses are not thrown; callers must check the returned status code.
            var result = await response.Content.ReadAsStringAsync();

            // Byte counts are the UTF-8 lengths of the request and response strings, not the bytes
            // on the wire, and they count as 0 for null or empty text. Downloads do not raise this
            // event.
            if (this.Measurement != null) {
                this.Measurement(this, new CommunicationMeasurementEventArgs {
                    RequestType = type,
                    Uri = new Uri(this._address, url),
                    ApproximateBytesSent = string.IsNullOrEmpty(content) == false ? Encoding.UTF8.GetByteCount(content) : 0,
                    ApproximateBytesReceived = string.IsNullOrEmpty(result) == false ? Encoding.UTF8.GetByteCount(result) : 0
                });
            }

            Log.Debug("{0}: {1}", (int)response.StatusCode, result);

            return Tuple.Create(response.StatusCode, result);
        }

        /// <summary>
		/// Downloads a file asynchronously and returns the status code
		/// </summary>
		/// <param name="url">File URL</param>
		/// <param name="path">The path where to store the file</param>
		/// <param name="fileName">The file name</param>
		/// <param name="progressAction">An optional action where to report progress</param>
		/// <returns>Task returning the status code</returns>
        public async Task<HttpStatusCode> DownloadAsync(
            string url,
            string path,
            string fileName,
            Action<DownloadProgressInformation> progressAction
        ) {
            url = this.NormalizeRelativeAddress(url);

            // Returned as Unused when anything fails, such as a missing folder, an existing file
            // or a body that breaks off.
            var statusCode = HttpStatusCode.Unused;
            try {
                IFolder folder = await FileSystem.Current.GetFolderFromPathAsync(path);
                // The file is created before any request is made, so an existing file fails at
                // once and no request is sent.
                IFile file = await folder.CreateFileAsync(fileName, CreationCollisionOption.FailIfExists);

                var response = await this.GetResponseAsync(RequestType.GET, url, null);
                // This status is returned even when it is an error status; in that case the error
                // body is still written to the file.
                statusCode = response.StatusCode;

                using (Stream stream = await response.Content.ReadAsStreamAsync())
                using (Stream fileStream = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite)) {
                    const int bufferSize = 32768; // number of bytes from stream each iteration
                    long accumulatedBytes = 0;
                    // Progress is reported as bytes so far out of Content-Length, or out of the
                    // unknown marker if the header is missing.
                    var totalBytes = response.Content.Headers.ContentLength ?? DownloadProgressInformation.UnknownContentLength;
                    var buffer = new byte[bufferSize];

                    while (true) {
                        // A read may return fewer than bufferSize bytes. For a 100000-byte body
                        // read in full chunks, progress reports 32768, 65536, 98304 and then
                        // 100000.
                        int read = await stream.ReadAsync(buffer, 0, bufferSize);
                        if (read <= 0) break;

                        await fileStream.WriteAsync(buffer, 0, read);

                        accumulatedBytes += read;

                        if (progressAction != null) progressAction(new DownloadProgressInformation(accumulatedBytes, totalBytes));
                    }
                }
            }
            catch (Exception) {
                return HttpStatusCode.Unused;
            }

            return statusCode;
        }

        /// <summary>
        /// PUT and POST send the content as UTF-8 "application/json", while GET and DELETE ignore
        /// it. Any other type throws before a request is sent.
        /// </summary>
        private async Task<HttpResponseMessage> GetResponseAsync(RequestType type, string url, string content) {
            switch (type) {
                case RequestType.GET:
                    Log.Debug("{0}: {1}", type, url);
                    return await this._client.GetAsync(url);

                case RequestType.PUT:
                    Log.Debug("{0}: {1} - {2}", type, url, content);
                    return await this._client.PutAsync(
                        url, 
                        new StringContent(content, Encoding.UTF8, "application/json")
                    );

                case RequestType.POST:
                    Log.Debug("{0}: {1} - {2}", type, url, content);
                    return await this._client.PostAsync(
                        url,
                        new StringContent(content, Encoding.UTF8, "application/json")
                    );

                case RequestType.DELETE:
                    Log.Debug("{0}: {1}", type, url);
                    return await this._client.DeleteAsync(url);

                default:
                    throw new ArgumentException(string.Format("Not supported request type: {0}", type));
            }
        }

		private string NormalizeBaseAddress(string address) {
			if (address.EndsWith ("/"))
				return address;
			else
				return address + "/";
		}

		/// <summary>
		/// Strips only one leading slash, so "/x" becomes "x" and "//x" becomes "/x". Null or empty
		/// input is returned unchanged.
		/// </summary>
		private string NormalizeRelativeAddress(string address) {
			if (string.IsNullOrEmpty (address) || !address.StartsWith("/"))
				return address;
			else
				return address.Substring (1);
		}
		#endregion
    }
}
