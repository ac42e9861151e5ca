/*
 * Gets Microsoft identity access tokens with MSAL, trying the cached token first and falling back
 * to interactive sign-in; the client application is shared across instances and replaced when a
 * ClearAuthTokensEvent is published.
 */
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
        /// Static, so every OutlookAuth instance shares one client and its token cache.
        /// </summary>
        private static IPublicClientApplication _publicClientApp = PublicClientApplicationBuilder.Create(CLIENT_ID).Build();

        public OutlookAuth()
        {
            ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>()
              .Value.GetEvent<ClearAuthTokensEvent>().Subscribe(OnClearAuthTokens);
        }

        public async Task<string> GetAccessToken(IEnumerable<string> authScopes)
        {
            AuthenticationResult authResult = null;

            try
            {
                // A null account is passed; when MSAL needs user interaction it throws
                // MsalUiRequiredException and the interactive path below runs.
                authResult = await _publicClientApp.AcquireTokenSilent(authScopes, (IAccount)null).ExecuteAsync();
            }
            catch (MsalUiRequiredException e)
            {
                DYMOLog.Error(e);

                try
                {
                    authResult = await _publicClientApp.AcquireTokenInteractive(authScopes).ExecuteAsync();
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

            // Any logged failure leaves authResult null, so callers get null instead of an
            // exception; exception types not caught above still propagate.
            string accessToken = null;

            if (authResult != null)
            {
                accessToken = authResult.AccessToken;
            }

            return accessToken;
        }

        private void OnClearAuthTokens(object obj)
        {
            // A fresh client starts without the previous instance's accounts or cached tokens, so
            // the next silent request fails over to interactive sign-in.
            _publicClientApp = PublicClientApplicationBuilder.Create(CLIENT_ID).Build();
        }
    }
}
