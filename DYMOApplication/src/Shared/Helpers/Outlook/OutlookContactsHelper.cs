/*
 * Fetches the signed-in user's contacts from the Microsoft Graph REST API and converts them into
 * DYMOContact objects. A caller first gets a token from GetAccessToken, which asks the registered
 * IOutlookAuth for the contact scopes, and then passes it to GetContacts. GetContacts follows the
 * server's paging links, deserializes each page and maps every entry through ContactFromEntry.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.Application.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using Microsoft.Identity.Client;
using Newtonsoft.Json;
using RestSharp;

namespace DYMO.Application.Shared.Helpers.Outlook
{
    [DYMOExport(typeof(IContactsHelper), false)]
    public class OutlookContactsHelper : IContactsHelper
    {
        /// <summary>
        /// The DYMO_OUTLOOK_GRAPH_URL environment variable can override the base address; it is
        /// read once, when the class is first used. The same value is later stripped from paging
        /// links, so the links must start with it.
        /// </summary>
        private static readonly string OUTLOOK_CLIENT_URL = Environment.GetEnvironmentVariable("DYMO_OUTLOOK_GRAPH_URL") ?? "https://graph.microsoft.com/v1.0";
        private const string CONTACTS_ENDPOINT = "/me/contacts";

        public EContactProvider ContactProvider
        {
            get { return EContactProvider.Outlook; }
        }

        public string ContactProviderIconURL
        {
            get { return "https://media.example/wp-content/uploads/2006/02/outlook_com.png"; }
        }

        /// <summary>
        /// These scopes are requested for every token.
        /// </summary>
        private string[] _contactScopes = { "Contacts.Read", "Contacts.ReadWrite" };
        
        private RestClient _outlookClient;
        public OutlookContactsHelper()
        {
            _outlookClient = new RestClient(OUTLOOK_CLIENT_URL);
        }

        public async Task<string> GetAccessToken()
        {
            // Network failures and MSAL's user-interaction-required error are logged and returned
            // as null, and any other exception reaches the caller. IOutlookAuth is resolved again
            // on each call.
            try
            {
                return await ServiceLocator.Instance.CreateTypeFromInterface<IOutlookAuth>().GetAccessToken(_contactScopes);
            }
            catch (HttpRequestException e)
            {
                DYMOLog.Error(e);
                return null;
            }
            catch (WebException e)
            {
                DYMOLog.Error(e);
                return null;
            }
            catch (MsalUiRequiredException e)
            {
                DYMOLog.Error(e);
                return null;
            }
        }
        
        public async Task<EnumerableCollection<DYMOContact>> GetContacts(string accessToken)
        {
            var contacts = new EnumerableCollection<DYMOContact>();
            
            // A null or empty token skips all requests and returns an empty collection.
            if (!String.IsNullOrEmpty(accessToken))
            {
                OutlookContactFeed feed;
                string next = CONTACTS_ENDPOINT;
                
                while (!String.IsNullOrEmpty(next))
                {
                    var googleRequest = new RestRequest(next);
                    // Each page request carries the token as a bearer Authorization header.
                    googleRequest.AddParameter("Authorization", "Bearer " + accessToken, ParameterType.HttpHeader);

                    var graphResponse = await _outlookClient.ExecuteTaskAsync(googleRequest);
                    // A non-OK response ends the loop but keeps the contacts already gathered, so
                    // a failure on a later page returns a partial list instead of an error.
                    if (graphResponse.StatusCode == HttpStatusCode.OK)
                    {
                        feed = JsonConvert.DeserializeObject<OutlookContactFeed>(graphResponse.Content);

                        foreach (OutlookContactEntry entry in feed.Entries)
                            contacts.Add(ContactFromEntry(entry));

                        next = feed.NextLink;
                        
                        if (!String.IsNullOrEmpty(next))
                        {
                            // The absolute next link is made relative to the client's base,
                            // because requests are resolved against that base. For example, the
                            // base followed by /me/contacts?$skip=10 becomes
                            // /me/contacts?$skip=10.
                            next = next.Replace(OUTLOOK_CLIENT_URL, String.Empty);
                        }
                    }
                    else
                    {
                        next = null;
                    }
                }
            }

            return contacts;
        }

        private DYMOContact ContactFromEntry(OutlookContactEntry entry)
        {
            var contact = new DYMOContact();
            
            contact.FullName = entry.FullName;
            contact.Occupation = entry.JobTitle;
            contact.Company = entry.CompanyName;
            
            // Mobile is a single value, added only when it is non-empty. Home and work phones are
            // lists, and each of their numbers is added.
            if (!String.IsNullOrEmpty(entry.MobilePhone))
            {
                contact.AddPhone(EPhoneType.Mobile, entry.MobilePhone, false);
            }

            foreach (var phoneNumber in entry.HomePhones)
            {
                contact.AddPhone(EPhoneType.Home, phoneNumber, false);
            }
            
            foreach (var phoneNumber in entry.WorkPhones)
            {
                contact.AddPhone(EPhoneType.Work, phoneNumber, false);
            }
            
            // Each postal address is added only when its full text is not blank, in the order
            // other, home, work; the other address is stored as unspecified.
            if (!String.IsNullOrWhiteSpace(entry.OtherPostalAddress.FullAddress))
            {
                contact.AddMailingAddress(EAddressType.Unspecified, entry.OtherPostalAddress.FullAddress, false);
            }

            if (!String.IsNullOrWhiteSpace(entry.HomePostalAddress.FullAddress))
            {
                contact.AddMailingAddress(EAddressType.Home, entry.HomePostalAddress.FullAddress, false);
            }

            if (!String.IsNullOrWhiteSpace(entry.WorkPostalAddress.FullAddress))
            {
                contact.AddMailingAddress(EAddressType.Work, entry.WorkPostalAddress.FullAddress, false);
            }
            
            // Every email address is stored with the unspecified address type.
            foreach (var email in entry.Emails)
            {
                contact.AddEMail(EAddressType.Unspecified, email.Value, false);
            }
            
            return contact;
        }
    }
}
