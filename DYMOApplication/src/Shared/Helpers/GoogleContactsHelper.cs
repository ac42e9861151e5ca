/*
 * Reads the signed-in user's Google contacts through the People API connections endpoint and
 * converts each one into a DYMOContact. GetAccessToken gets a token for the read-only contacts
 * scope from the IGoogleAuth implementation resolved through ServiceLocator. GetContacts sends
 * that token in one request on the instance's RestClient. For a successful reply, each returned
 * Person is mapped: the first name and organization are copied, then e-mails, phone numbers and
 * postal addresses are added, with Google's type strings translated by two switch-based mappers.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using DYMO.Application.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Requests;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using RestSharp;

namespace DYMO.Application.Shared.Helpers
{
    [DYMOExport(typeof(IContactsHelper), false)]
    public class GoogleContactsHelper : IContactsHelper
    {
        public EContactProvider ContactProvider
        {
            get
            {
                return EContactProvider.Google;
            }
        }

        public string ContactProviderIconURL
        {
            get
            {
                return "https://www.google.com/images/branding/googlelogo/1x/googlelogo_color_272x92dp.png";
            }
        }

        /// <summary>
        /// Read once, when the class is first used. The DYMO_GOOGLE_PEOPLE_URL environment variable
        /// replaces the endpoint when it is set; otherwise the current user's connections URL is
        /// used.
        /// </summary>
        private static readonly string NEW_ALL_CONTACTS_ENDPOINT = Environment.GetEnvironmentVariable("DYMO_GOOGLE_PEOPLE_URL") ?? @"https://people.googleapis.com/v1/people/me/connections";
        private const string GOOG_CONTACTS_SCOPE = "https://www.googleapis.com/auth/contacts.readonly";

        /// <summary>
        /// Created without a base URL, so each request has to carry the full endpoint. It is reused
        /// for every GetContacts call on this instance.
        /// </summary>
        private RestClient _googleClient;

        public GoogleContactsHelper()
        {
            _googleClient = new RestClient();
        }

        public async Task<string> GetAccessToken()
        {
            // Any failure, including a cancelled or timed-out sign-in, is logged and turned into
            // null.
            try
            {
                // The auth service is resolved anew on each call, so whichever IGoogleAuth the
                // locator provides at that moment handles the sign-in.
                return await ServiceLocator.Instance.CreateTypeFromInterface<IGoogleAuth>().GetAccessToken(new string[] { GOOG_CONTACTS_SCOPE });
            }
            catch (TokenResponseException ex)
            {
                DYMOLog.Error(ex);
                return null;
            }
            catch (OperationCanceledException ex)
            {
                DYMOLog.Error(ex);
                return null;
            }
            catch (Exception ex)
            {
                DYMOLog.Error(ex);
                return null;
            }
        }

        public async Task<EnumerableCollection<DYMOContact>> GetContacts(string accessToken)
        {
            EnumerableCollection<DYMOContact> contacts = new EnumerableCollection<DYMOContact>();
            RestRequest googleRequest = new RestRequest(NEW_ALL_CONTACTS_ENDPOINT);
            // The token is sent as a bearer credential in the Authorization header. A null token
            // produces the header value "Bearer " with nothing after it.
            googleRequest.AddParameter("Authorization", "Bearer " + accessToken, ParameterType.HttpHeader);
            // Only these Person fields are requested, and any of them can be missing for a given
            // contact, which is why the mapping below null-checks each list.
            googleRequest.AddQueryParameter("personFields", "names,emailAddresses,phoneNumbers,addresses,organizations");
            // The response holds at most 1000 connections, and this method sends one request.
            googleRequest.AddQueryParameter("pageSize", "1000");

            // Execute is synchronous, so the calling thread waits for the HTTP reply before any
            // await is reached. The JSON body is deserialized into ListConnectionsResponse.
            var response = _googleClient.Execute<ListConnectionsResponse>(googleRequest);

            // Only 200 fills the list. 400 throws with the response body, and any other status
            // returns an empty collection.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Builds the contacts off the calling thread. The response was already received
                // synchronously above.
                await Task.Run(() =>
                {
                    foreach (Person person in response.Data.Connections)
                    {
                        contacts.Add(CreateDYMOContactFromGooglePerson(person));
                    }
                });

            }
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                // The raw response body goes into the message so the API's error details reach the
                // caller.
                throw new Exception("Bad Request to Google Contacts : " + response.Content);
            }

            return contacts;
        }

        #region Private Methods
        /// <summary>
        /// Builds one DYMOContact from a Person. Each of the three lists is skipped when null, and
        /// an empty list takes the loop branch and adds nothing.
        /// </summary>
        private DYMOContact CreateDYMOContactFromGooglePerson(Person person)
        {
            DYMOContact contact = new DYMOContact();
            // FullName can stay null, while Company falls back to an empty string.
            contact.FullName = person.Names?.FirstOrDefault()?.UnstructuredName;
            // For example, a Person with no organizations gets Company "", and a Person with two
            // names keeps only the first UnstructuredName.
            contact.Company = person.Organizations?.FirstOrDefault()?.Name ?? "";

            if(person.EmailAddresses != null)
            {
                // A lone entry is flagged as primary (true). When there are several, none is
                // flagged.
                if(person.EmailAddresses.Count == 1)
                {
                    // With exactly one entry, FirstOrDefault returns that entry. Its Type, which
                    // may be null, goes through the mapper and becomes Other when it is not
                    // recognized.
                    contact.AddEMail(GetEAddressTypeFromGoogleEmailAddress(person.EmailAddresses.FirstOrDefault().Type),
                                     person.EmailAddresses.FirstOrDefault().Value, true);
                }
                else
                {
                    foreach (var emailAddress in person.EmailAddresses)
                    {
                        contact.AddEMail(GetEAddressTypeFromGoogleEmailAddress(emailAddress.Type), emailAddress.Value, false);
                    }
                }
            }


            if (person.PhoneNumbers != null)
            {
                if (person.PhoneNumbers.Count == 1)
                {
                    // Unlike the e-mail mapper, the phone mapper receives the whole PhoneNumber
                    // and reads its Type itself.
                    contact.AddPhone(GetEPhoneTypeFromGoogleAddress(person.PhoneNumbers.FirstOrDefault()),
                                     person.PhoneNumbers.FirstOrDefault().Value, true);
                }
                else
                {
                    foreach (var phoneNumber in person.PhoneNumbers)
                    {
                        contact.AddPhone(GetEPhoneTypeFromGoogleAddress(phoneNumber), phoneNumber.Value, false);
                    }
                }
            }


            if (person.Addresses != null)
            {
                if (person.Addresses.Count == 1)
                {
                    // Postal addresses reuse the e-mail type mapper because Google uses the same
                    // "home", "work" and "other" type strings for both.
                    contact.AddMailingAddress(GetEAddressTypeFromGoogleEmailAddress(person.Addresses.FirstOrDefault().Type),
                                     person.Addresses.FirstOrDefault().FormattedValue, true);
                }
                else
                {
                    // FormattedValue stores the address as one formatted string, not as its
                    // separate parts.
                    foreach (var address in person.Addresses)
                    {
                        contact.AddMailingAddress(GetEAddressTypeFromGoogleEmailAddress(address.Type), address.FormattedValue, false);
                    }
                }
            }

            return contact;
        }

        /// <summary>
        /// Unknown or null types fall to Other, so every value maps to some EAddressType.
        /// </summary>
        private EAddressType GetEAddressTypeFromGoogleEmailAddress(string Type)
        {
            // Matching is exact and case-sensitive: "work" gives Work, while "Work" or null falls
            // to the default and gives Other.
            switch (Type)
            {
                case "other":
                    {
                        return EAddressType.Other;
                    }
                case "home":
                    {
                        return EAddressType.Home;
                    }
                case "work":
                    {
                        return EAddressType.Work;
                    }
                default:
                    return EAddressType.Other;
            }
        }

        /// <summary>
        /// Besides "mobile" and "pager", unknown or null types map to Other.
        /// </summary>
        private EPhoneType GetEPhoneTypeFromGoogleAddress(PhoneNumber phoneNumber)
        {
            // For example, "mobile" gives Mobile and "pager" gives Pager, while "Mobile", a null
            // Type or a value such as "fax" gives Other.
            switch (phoneNumber.Type)
            {
                case "other":
                    {
                        return EPhoneType.Other;
                    }
                case "home":
                    {
                        return EPhoneType.Home;
                    }
                case "work":
                    {
                        return EPhoneType.Work;
                    }
                case "mobile":
                    {
                        return EPhoneType.Mobile;
                    }
                case "pager":
                    {
                        return EPhoneType.Pager;
                    }
                default:
                    return EPhoneType.Other;
            }
        }
        #endregion
    }

}
