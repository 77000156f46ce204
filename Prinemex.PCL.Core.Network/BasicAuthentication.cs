/*
 * Adds an HTTP Basic Authorization header to the given client and passes the same client and
 * source back unchanged.
 */
using System;
using System.Net.Http.Headers;

namespace Prinemex.PCL.Core.Network
{
	public class BasicAuthentication : IAuthentication
	{
		public BasicAuthentication(String username, String password)
		{
			Username = username;
			Password = password;
		}

		public String Username { get; set; }

		public String Password { get; set; }

		public AuthenticationResult Authenticate(AuthenticationArgs args)
		{
			// Joins the credentials as "username:password", encodes them as ASCII, then as Base64;
			// user "a" with password "b" gives "a:b" before Base64.
			var authenticationBytes = System.Text.Encoding.GetEncoding("ASCII").GetBytes(String.Format("{0}:{1}", Username, Password));
			var authenticationHeader = new AuthenticationHeaderValue(
					"Basic", Convert.ToBase64String(authenticationBytes));
			// The header goes on DefaultRequestHeaders, so every later request on this client
			// sends it.
			args.HttpClient.DefaultRequestHeaders.Authorization = authenticationHeader;
			return new AuthenticationResult(args.HttpClient, args.Source);
		}
	}
}
