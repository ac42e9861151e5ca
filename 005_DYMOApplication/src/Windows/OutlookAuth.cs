using System;
using Microsoft.Identity.Client;
using DYMO.Application.AllPlatforms.Interfaces;
using System.Collections.Generic;
using DYMO.CrossPlatform.Common;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Application.AllPlatforms.Events;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using System.Net.Http;

namespace DYMO.Application.Windows
{
    [DYMOExport(typeof(IOutlookAuth), true)]
    public class OutlookAuth : IOutlookAuth
    {
        private const string CLIENT_ID = "YOUR_AZURE_AD_CLIENT_ID";

        /// <summary>
        /// Static, so every instance shares one client application and its signed-in state.
        /// </summary>
        private static PublicClientApplication _publicClientApp = new PublicClientApplication(CLIENT_ID);

        public OutlookAuth()
        {
            // Each instance subscribes, but every handler resets the same static client.
            ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>()
              .Value.GetEvent<ClearAuthTokensEvent>().Subscribe(OnClearAuthTokens);
        }

        /// <summary>
        /// Every failure path is logged and leaves authResult null, so the caller gets null, not an
        /// exception. Exceptions outside the caught types still propagate.
        /// </summary>
        public async Task<string> GetAccessToken(IEnumerable<string> authScopes)
        {
            AuthenticationResult authResult = null;

            try
            {
                // Tries the cached account first. An interactive prompt is shown only when MSAL
                // reports that user interaction is required.
                authResult = await _publicClientApp.AcquireTokenSilentAsync(authScopes, null);
            }
            catch (MsalUiRequiredException e)
            {
                DYMOLog.Error(e);

                try
                {
                    var uiparent = new UIParent();
                    authResult = await _publicClientApp.AcquireTokenAsync(authScopes, uiparent);
                }
                catch (MsalException ex)
                {
                    DYMOLog.Error(ex);
                }
                catch (Exception ex)
                {
                    DYMOLog.Error(ex);
                }

            }
            catch (MsalException e)
            {
                DYMOLog.Error(e);
            }
            catch (HttpRequestException r)
            {
                DYMOLog.Error(r);
            }
            catch (System.Net.WebException e)
            {
                DYMOLog.Error(e);
            }

            string accessToken = null;

            if (authResult != null)
            {
                accessToken = authResult.AccessToken;
            }

            return accessToken;
        }

        private void OnClearAuthTokens(object obj)
        {
            // Replacing the instance makes the next silent attempt start from a new client rather
            // than the previous one.
            _publicClientApp = new PublicClientApplication(CLIENT_ID);
        }
    }
}
