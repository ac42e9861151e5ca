// Plain stand-in for the Google and Microsoft sign-in of the Mac app: the first request of a service signs the user in
// (one line on the console says so) and gets an access token, which later requests of that service get again. The
// token is what the contacts servers' replacement (stubs/LocalServers) asks for.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.Application.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace SignIn
{
	static class Session
	{
		static readonly Dictionary<string, string> _tokens = new Dictionary<string, string> ();

		public static Task<string> Token (string service, IEnumerable<string> scopes)
		{
			lock (_tokens) {
				if (!_tokens.TryGetValue (service, out var token)) {
					_tokens [service] = token = Guid.NewGuid ().ToString ("N");
					Console.WriteLine ($"Signed in to {service} ({string.Join (", ", scopes)})");
				}
				return Task.FromResult (token);
			}
		}
	}

	[DYMOExport (typeof (IGoogleAuth), true)]
	public class GoogleSignIn : IGoogleAuth
	{
		public Task<string> GetAccessToken (IEnumerable<string> authScopes) => Session.Token ("Google", authScopes);
	}

	[DYMOExport (typeof (IOutlookAuth), true)]
	public class OutlookSignIn : IOutlookAuth
	{
		public Task<string> GetAccessToken (IEnumerable<string> authScopes) => Session.Token ("Microsoft", authScopes);
	}
}
