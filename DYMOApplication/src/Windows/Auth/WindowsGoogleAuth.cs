/*
 * Gets Google OAuth access tokens through the browser sign-in flow, caching them in a file store
 * that is wiped on construction and whenever a ClearAuthTokensEvent is published.
 */
using System;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;
using DYMO.Application.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Application.AllPlatforms.Events;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.Application.Windows.Auth
{
    [DYMOExport(typeof(IGoogleAuth), true)]
    public class WindowsGoogleAuth : IGoogleAuth
    {
        private FileDataStore _dataStore;

        public WindowsGoogleAuth()
        {
            ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>()
                          .Value.GetEvent<ClearAuthTokensEvent>().Subscribe(OnClearAuthTokens);

            // false makes the folder name relative to the user's application data folder instead
            // of a full path.
            _dataStore = new FileDataStore("DYMO.ContactsAuth", false);
            // Starts clearing stored tokens so each new instance begins without a cached sign-in;
            // the constructor does not wait for it to finish.
            OnClearAuthTokens(null);
        }

        public async Task<string> GetAccessToken(IEnumerable<string> authScopes)
        {
            var googleCreds = new ClientSecrets
            {
                ClientId = "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com",
                ClientSecret = "YOUR_GOOGLE_CLIENT_SECRET"
            };

            using (var cts = new CancellationTokenSource())
            {
                // Caps the sign-in, including the user completing the browser flow, at 40 seconds;
                // on timeout AuthorizeAsync throws an OperationCanceledException to the caller.
                cts.CancelAfter(TimeSpan.FromSeconds(40));
                CancellationToken cancellationToken = cts.Token;

                var credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(googleCreds, authScopes, "default", cancellationToken, _dataStore);
                // A token loaded from the store may be expired; the refresh is not bound by the
                // 40-second limit.
                if (credential.Token.IsExpired(Google.Apis.Util.SystemClock.Default))
                {
                    await credential.RefreshTokenAsync(CancellationToken.None);
                }

                return credential.Token.AccessToken;
            }
        }

        #region Private Methods

        private async void OnClearAuthTokens(object obj)
        {
            await _dataStore.ClearAsync();
        }
        #endregion
    }
}
