using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Prinemex.PCL.Core.Utils;
using PCLStorage;
using MetroLog;

namespace Prinemex.PCL.Core.Network {
    /// <summary>
    /// Standalone download helper that creates its own HttpClient per call, so no base address,
    /// cookies or default headers apply; url must be absolute.
    /// </summary>
    public static class Downloader {
        /// <summary>
        /// Represents unknown content length from a HTTP response message. 
        /// This is used by DownloadFileToPath in the downloaded progress
        /// struct. 
        /// </summary>
        public const int UnknownContentLength = -1;

        /// <summary>
        /// Downloads a file from a url to a specified path/filename. 
        /// </summary>
        public async static Task<HttpStatusCode> DownloadFileToPath(
            string url,
            string path,
            string fileName,
            Action<DownloadProgressInformation> progressAction
        )
        {
            using (var wc = new HttpClient())
            {
                // Unused is returned if anything fails, before or after a response arrives, so
                // callers can tell a failed download from an HTTP status.
                var statusCode = HttpStatusCode.Unused;
                try
                {
                    IFolder folder = await FileSystem.Current.GetFolderFromPathAsync(path);
                    // FailIfExists makes an existing file an exception, which is caught below and
                    // returns Unused rather than overwriting.
                    IFile file = await folder.CreateFileAsync(fileName, CreationCollisionOption.FailIfExists);

                    // The status is not checked; an error response body is still written to the
                    // file.
                    HttpResponseMessage resp = await wc.GetAsync(url);
                    statusCode = resp.StatusCode;

                    using (Stream stream = await resp.Content.ReadAsStreamAsync(),
                        fileStream = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
                    {
                        const int bufferSize = 32768; // number of bytes from stream each iteration
                        long accumulatedBytes = 0;
                        // Without a Content-Length header progress reports total -1, so callers
                        // must not divide by it.
                        var totalBytes = resp.Content.Headers.ContentLength ?? UnknownContentLength;
                        var buffer = new byte[bufferSize];

                        int read;
                        while ((read = await stream.ReadAsync(buffer, 0, bufferSize)) > 0)
                        {
                            // after it's been read, write it to the local file.
                            await fileStream.WriteAsync(buffer, 0, read);

                            // increment the read bytes so we can report progress. 
                            accumulatedBytes += read;

                            // fire off the progress change. 
                            if (progressAction != null) progressAction(new DownloadProgressInformation(accumulatedBytes, totalBytes));
                        }

                        // Flush and close both the streams so the file is closed and not used anymore.
                        await fileStream.FlushAsync();
                    }
                }
                catch (Exception)
                {
                    // Every failure, including file, network or callback exceptions, is swallowed
                    // and Unused is returned; a partly written file is left in place.
                    return HttpStatusCode.Unused;
                }

                return statusCode;
            }
        }

    }
}
