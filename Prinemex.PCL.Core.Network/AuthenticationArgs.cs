/*
 * Carries the HttpClient and source Uri that IAuthentication.Authenticate receives before the
 * download request is sent.
 */
using System;
using System.Net.Http;

namespace Prinemex.PCL.Core.Network
{
	public class AuthenticationArgs
	{
		public AuthenticationArgs(HttpClient httpClient, Uri source)
		{
			HttpClient = httpClient;
			Source = source;
		}

		public HttpClient HttpClient { get; private set; }

		public Uri Source { get; private set; }
	}
}
