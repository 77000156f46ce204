using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Prinemex.PCL.Core.Network;
using Prinemex.PCL.Core.Utils;
using System.Threading.Tasks;
using PCLStorage;
using System.Threading;

namespace Dratelio.KWL.Core.IoC {
    /// <summary>
    /// http communication client.
    /// </summary>
    public class DratelioCommunicationClient : ICommunicationClient {
        /// <summary>
        /// Address.
        /// </summary>
        readonly Uri _address;
        /// <summary>
        /// HTTP client handler.
        /// </summary>
        readonly HttpClientHandler _handler;
        /// <summary>
        /// HTTP client.
        /// </summary>
        readonly HttpClient _client;
        
        /// <summary>
        /// Handler subinformation event.
        /// </summary>
        public event EventHandler<CommunicationMeasurementEventArgs> Measurement;

        /// <summary>
        /// Gets the base URL that is defined as address parameter in the constructor.
        /// </summary>
        public Uri BaseUrl {
            // Returns a fresh Uri each time, so callers cannot change the stored address.
            get {
                return new Uri (_address.AbsoluteUri);
            }
        }


        /// <summary>
        /// Access to default request headers in http client.
        /// </summary>
        /// <value>Default HTTP request headers.</value>
        public HttpRequestHeaders DefaultRequestHeaders {
            get {
                // Changes made here apply to every later request from this client.
                return _client?.DefaultRequestHeaders;
            }
        }

        /// <summary>
        /// Initializes a new instance of the CommunicationClient class.
        /// </summary>
        /// <param name="baseAddress">The base URL to communicate with.</param>
        /// <param name="timeout">Communication timeout.</param>
        public DratelioCommunicationClient(string baseAddress, TimeSpan? timeout = null) {
   
            // Rejects null or empty input before the Uri is parsed.
            Preconditions.CheckArgument(!string.IsNullOrEmpty(baseAddress), "address");
            _address = new Uri(NormalizeBaseAddress(baseAddress));
            // Cookies persist across requests for the life of this handler.
            _handler = new HttpClientHandler {UseCookies = true};

            _client = new HttpClient(_handler);
            _client.BaseAddress = _address;

            if (timeout.HasValue) {
                _client.Timeout = timeout.Value;
            }
        }

        /// <summary>
        /// Executes an HTTP request, reads response and returns its value.
        /// </summary>
        /// <param name="type">HTTP request method to be used.</param>
        /// <param name="url">URL relative to the base URL the communicator was initialized with.</param>
        /// <param name="content">Request entity body as JSON or null.</param>
        public async Task<Tuple<HttpStatusCode, string>> ExecuteAsync(RequestType type, string url, string content) {

            // Normalize address
            url = NormalizeRelativeAddress(url);
            // The leading slash is stripped so the URL resolves under the base path and not from
            // the host root.
            var response = await GetResponseAsync(type, new Uri(_address, url), content);
            // Non-success statuses are not thrown; they are returned to the caller with the body.
            var responseContent = await response.Content.ReadAsStringAsync();

            // Report the measurement of the transferred data
            Measurement?.Invoke(this, new CommunicationMeasurementEventArgs() {
                RequestType = type,
                Uri = new Uri(_address, url),
                ApproximateBytesSent = string.IsNullOrEmpty(content) ? 0 : Encoding.UTF8.GetByteCount(content),
                ApproximateBytesReceived = string.IsNullOrEmpty(responseContent) ? 0 : Encoding.UTF8.GetByteCount(responseContent)
            });

            // Return
            return Tuple.Create(response.StatusCode, responseContent);
        }

        /// <summary>
        /// Downloads a file from specified URL with content length check.
        /// </summary>
        /// <returns>The status code of download. A success should be 200.</returns>
        /// <param name="url">Relative URL on which the file can be found.</param>
        /// <param name="path">Path to directory where file should be stored.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="progressAction">A callback defining if a progress information should be shown.</param>
        /// <param name="cancelToken">Cancelation token for cancelling the download.</param>
        public async Task<HttpStatusCode> DownloadAsync (string url, string path, string fileName, Action<DownloadProgressInformation> progressAction = null, CancellationToken cancelToken = default(CancellationToken))
        {
            // Normalizing runs before the null check; a null URL passes through unchanged and then
            // throws.
            url = NormalizeRelativeAddress (url);

            if (url == null) {                
                throw new ArgumentNullException ("url");
            }
                
            if (path == null) {
                throw new ArgumentNullException ("path");
            }

            if (fileName == null) {
                throw new ArgumentNullException ("fileName");
            }

            // This must be an existing folder; a null result is turned into FileNotFoundException.
            IFolder folder = await FileSystem.Current.GetFolderFromPathAsync(path);

            if (folder == null) {
                throw new System.IO.FileNotFoundException ("Path to download to does not exist! " + path);
            }

            // Create a file to write to.     
            var file = await folder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);
            // Reads headers only, so the body is streamed in chunks instead of buffered whole.
            using HttpResponseMessage response = await _client.GetAsync(new Uri(_address, url), HttpCompletionOption.ResponseHeadersRead, cancelToken);

            long downloaded = 0;
            // -1 means the server sent no length; progress reports -1 then.
            long contentLength = DownloadProgressInformation.UnknownContentLength;

            if (response.IsSuccessStatusCode) {
                using (Stream fileStream = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite)) {
                    if(response.Content.Headers.ContentLength.HasValue) {
                        contentLength = response.Content.Headers.ContentLength.Value;
                    }

                    // Create the http stream.
                    using (Stream httpStream = await response.Content.ReadAsStreamAsync ()) {
                        // A 64 KiB buffer is reused for every chunk.
                        var buffer = new byte [65536]; // 64k
                        while (true) {
                            // Check cancel token and return in case of abort
                            if (cancelToken.IsCancellationRequested) {
                                // Cancellation returns BadRequest, not an exception, and leaves
                                // the partial file in place.
                                return HttpStatusCode.BadRequest;
                            }

                            // Read from stream
                            var read = await httpStream.ReadAsync(buffer, 0, buffer.Length);
                            if (read <= 0) {
                                break;
                            }

                            // Write the bytes read to the file.
                            await fileStream.WriteAsync(buffer, 0, read);
                            downloaded += read;

                            // Update the progress.
                            if (progressAction != null) {
                                progressAction(new DownloadProgressInformation() { BytesDownloaded = downloaded, ContentLength = contentLength });
                            }
                        }
                        fileStream.Flush();
                    }
                }
            }
            else {
                // On failure the empty file is removed, and the folder too when nothing else is in
                // it.
                if (file != null) {
                    await file.DeleteAsync ();
                }

                if (folder != null) {
                    if (folder.GetFilesAsync().Result.Count == 0) { // New folder, did somebody put even a random file into it?
                        if (folder.GetFoldersAsync().Result.Count == 0) { // No folders inside?
                            await folder.DeleteAsync (); // So we can delete it, otherwise the folder stays with empty
                        }
                    }
                }
            }
            var status = response.StatusCode;
            // Without a Content-Length, contentLength stays -1 and there is no length to compare.
            if (status == System.Net.HttpStatusCode.OK && contentLength != DownloadProgressInformation.UnknownContentLength && downloaded != contentLength) {
                status = System.Net.HttpStatusCode.BadRequest;
            }
            return status;
        }

        Task<HttpStatusCode> ICommunicationClient.DownloadAsync(string url, string path, string fileName, Action<DownloadProgressInformation> progressAction)
        {
            return DownloadAsync(url, path, fileName, progressAction);
        }

        /// <summary>
        /// Uploads a file to server via the HTTP PUT method and returns the status code.
        /// </summary>
        /// <returns>The status code.</returns>
        /// <param name="filePath">File path.</param>
        /// <param name="url">URL.</param>
        /// <param name="progressAction">Progress action.</param>
        /// <param name="cancelToken">Cancel token.</param>
        public async Task<HttpStatusCode> UploadAsync (string filePath, string url, Action<UploadProgressInformation> progressAction = null, CancellationToken cancelToken = default(CancellationToken))
        {
            if (filePath == null) {
                throw new ArgumentNullException ("filePath");
            }

            url = NormalizeRelativeAddress (url);

            if (url == null) {
                throw new ArgumentNullException ("url");
            }

            IFile file = await FileSystem.Current.GetFileFromPathAsync(filePath, cancelToken);

            if (file == null) {
                throw new System.IO.FileNotFoundException ("File to upload could not be found.", filePath);
            }

            // The content owns the file stream and disposes it after sending.
            var uploadContent = new UploadFileStreamContent(await file.OpenAsync(PCLStorage.FileAccess.Read, cancelToken));
            uploadContent.ProgressChanged += (sender, uploaded) => {
                var content = sender as UploadFileStreamContent;
                // Progress reports cumulative bytes against the full stream length.
                progressAction?.Invoke(new UploadProgressInformation() { BytesUploaded = uploaded, ContentLength = content.Length });
            };

            // Any error, including cancellation, is returned as BadRequest.
            try {
                using var request = new HttpRequestMessage(HttpMethod.Put, new Uri(_address, url));
                request.Content = uploadContent;
                using var response = await _client.SendAsync(request, cancelToken);
                return response.StatusCode;
            }
            catch (Exception) {
                return HttpStatusCode.BadRequest;
            }
        }

        /// <summary>
        /// Acquires a response for the specified parameters.
        /// </summary>
        /// <param name="type">Type of HTTP request.</param>
        /// <param name="url">Absolute URL to call.</param>
        /// <param name="content">Content if given.</param>
        /// <returns>The HTTP response message.</returns>
        public async Task<HttpResponseMessage> GetResponseAsync(RequestType type, Uri url, string content) {

            switch (type) {
            case RequestType.GET:
                return await _client.GetAsync (url);
            case RequestType.PUT:
                // The body is sent as UTF-8 JSON.
                return await _client.PutAsync (url, new StringContent (content, Encoding.UTF8, "application/json"));
            case RequestType.POST:
                return await _client.PostAsync (url, new StringContent (content, Encoding.UTF8, "application/json"));
            case RequestType.DELETE:
                return await _client.DeleteAsync (url);

            default:
                throw new ArgumentException (string.Format("Not supported request type: {0}", type));
            }            
        }
            
        /// <summary>
        /// Normalizes a base address by ensuring it has a trailing / sign.
        /// </summary>
        /// <returns>The base address.</returns>
        /// <param name="address">A base address.</param>
        string NormalizeBaseAddress(string address) {

            // Ordinal comparison avoids culture effects on the check.
            if (address.EndsWith("/", StringComparison.Ordinal)) {
                return address;
            }
            return address + "/";
        }

        /// <summary>
        /// Normalizes a relative address by removing its leading / sign.
        /// </summary>
        /// <returns>The relative address without a leading forward slash.</returns>
        /// <param name="address">Relative URL.</param>
        string NormalizeRelativeAddress(string address) {

            // Only one leading slash is removed; "//x" becomes "/x". Null or empty input is
            // returned unchanged.
            if (string.IsNullOrEmpty(address) || !address.StartsWith("/", StringComparison.Ordinal)) {
                return address;
            }
            return address.Substring(1);
        }    
    }

    /// <summary>
    /// Streams a file as the request body in chunks and reports progress after each chunk.
    /// </summary>
    public class UploadFileStreamContent : HttpContent
    {
        private const int _defaultBufferSize = 4096;

        public long Length { get { return _content.Length; } }

        private Stream _content;

        private int _bufferSize;

        /// <summary>
        /// Starts with an empty handler, so raising the event never needs a null check.
        /// </summary>
        public event EventHandler<long> ProgressChanged = (c, e) => { };

        public UploadFileStreamContent(Stream content) : this(content, _defaultBufferSize)
        {
        }

        public UploadFileStreamContent(Stream content, int bufferSize)
        {
            // The size must be positive because it sets the read buffer length.
            if (bufferSize <= 0)
            {
                throw new ArgumentOutOfRangeException("bufferSize", "Buffer size must be greather than 0!");
            }

            _bufferSize = bufferSize;

            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            _content = content;
        }


        protected override Task SerializeToStreamAsync(Stream stream, System.Net.TransportContext context)
        {
            // The body has to start from position 0; a stream that was read before can only be
            // reused if it can seek.
            if (_content.Position != 0)
            {
                if (_content.CanSeek)
                {
                    _content.Position = 0;
                }
                else
                {
                    throw new System.IO.EndOfStreamException("Stream cannot seek but we need to start from the begining!");
                }
            }

            // Chunk upload
            return Task.Run(() =>
            {
                var buffer = new byte[_bufferSize];
                var fileLength = _content.Length;
                var totalBytesRead = 0;
                // The source stream is disposed after one send, so this content cannot be sent a
                // second time.
                using (_content)
                {
                    while (true)
                    {
                        int bytesRead = _content.Read(buffer, 0, buffer.Length);

                        // Read 0 bytes means file ended
                        if (bytesRead <= 0)
                        {
                            break;
                        }

                        totalBytesRead += bytesRead;
                        // Progress is raised before the chunk is written, so it runs one chunk
                        // ahead of the output.
                        this.ProgressChanged(this, totalBytesRead);
                        stream.Write(buffer, 0, bytesRead);
                    }
                }
            });
        }

        protected override Task<Stream> CreateContentReadStreamAsync()
        {
            return base.CreateContentReadStreamAsync();
        }

        /// <summary>
        /// Reports the full stream length as Content-Length, which needs a stream that knows its
        /// length.
        /// </summary>
        protected override bool TryComputeLength(out long length)
        {
            length = _content.Length;
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _content.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
