/*
 * Declares an HTTP client with a base URL and shared default headers. ExecuteAsync sends a request
 * of a given RequestType and returns the status code with the body text. DownloadAsync saves a
 * file and reports DownloadProgressInformation.
 */
using System;
using System.Net;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Prinemex.PCL.Core.Network
{
	/// <summary>
	/// Layer that directly communicates via HTTP.
	/// </summary>
	public interface ICommunicationClient
	{
		event EventHandler<CommunicationMeasurementEventArgs> Measurement;

		Uri BaseUrl { get; }

		HttpRequestHeaders DefaultRequestHeaders { get; }

		Task<Tuple<HttpStatusCode, String>> ExecuteAsync(RequestType type, String url, String content);

		Task<HttpStatusCode> DownloadAsync(String url, String path, String fileName, Action<DownloadProgressInformation> progressAction);
	}
}
