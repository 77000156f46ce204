/*
 * Holds the HttpClient and source Uri that the download manager uses for the request once
 * authentication has run.
 */
using System;
using System.Net.Http;

namespace Prinemex.PCL.Core.Network
{
	public class AuthenticationResult
	{
		public AuthenticationResult(HttpClient httpClient, Uri source)
		{
			HttpClient = httpClient;
			Source = source;
		}

		public HttpClient HttpClient { get; private set; }

		public Uri Source { get; private set; }
	}
}
