/*
 * Corrects free-text addresses by splitting each one with AddressParser, sending its street, city,
 * state and ZIP to the USPS address verification API as an XML query parameter over RestSharp, and
 * rebuilding the text around the standardized address. CorrectAddresses handles a batch in input
 * order on a background task and throws UnableToFixAddressException at the first address that
 * fails to parse or verify, so it returns either every corrected address or none. CorrectAddress
 * wraps a one-item batch, and one RestClient built in the constructor serves every request.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Security;
using System.Threading.Tasks;
using RestSharp;
using System.Linq;
using AddressParser;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Application.AllPlatforms.Interfaces;

namespace DYMO.Application.AllPlatforms.Helpers
{
    public class UnableToFixAddressException: Exception
    {
        public UnableToFixAddressException() : base() { }
    }

    [DYMOExport(typeof(IAddressFixer), false)]
    public class AddressFixer : IAddressFixer
    {
        private const int MAX_ADDRESSES = 20;
        private const string USPS_API_HOST = "https://production.shippingapis.com/ShippingAPI.dll";
        private const string USPS_API_ID = "YOUR_USPS_USER_ID";
        private const string USPS_API_PW = "YOUR_USPS_PASSWORD";
        /// <summary>
        /// GetPrmXml fills the brace placeholders; the whole street line goes into Address2,
        /// Address1 and Zip4 stay empty, and the single Address with ID 0 is the one read back at
        /// index 0.
        /// </summary>
        private const string ADDRESS_VERIFY_XML = @"<AddressValidateRequest USERID=""{UserID}"">
               <Revision>1</Revision>
               <Address ID=""0"" >
                 <Address1></Address1 >
                 <Address2>{Street}</Address2>
                 <City>{City}</City>
                 <State>{State}</State>
                 <Zip5>{ZIP}</Zip5>
                 <Zip4></Zip4>
               </Address>
             </AddressValidateRequest>";

        private RestClient _uspsClient;

        public AddressFixer()
        {
            // The DYMO_USPS_API_HOST environment variable overrides the default host; ?? falls
            // back only when the variable is not set.
            _uspsClient = new RestClient(Environment.GetEnvironmentVariable("DYMO_USPS_API_HOST") ?? USPS_API_HOST);
        }

        /// <summary>
        /// A verification failure surfaces as UnableToFixAddressException from the awaited batch;
        /// an AggregateException is logged and replaced by that same exception.
        /// </summary>
        public async Task<string> CorrectAddress(string address)
        {
            try
            {
                var corrected = (await CorrectAddresses(address)).First();
                return corrected;
            }
            catch (AggregateException ex)
            {
                DYMOLog.Error(ex);
                throw new UnableToFixAddressException();
            }
        }

        public async Task<IEnumerable<string>> CorrectAddresses(params string[] addresses)
        {
            var returnValues = new List<string>();

            await Task.Run(async () =>
            {
                foreach (var fullAddress in addresses)
                {
                    var parser = new AddressParser.AddressParser();
                    var parsedAddress = parser.ParseAddress(fullAddress);
                    
                    if (parsedAddress == null)
                    {
                        throw new UnableToFixAddressException();
                    }

                    var request = new RestRequest(Method.GET);
                    request.AddParameter("API", "Verify", ParameterType.GetOrPost);
                    var zip = parsedAddress.Zip;
                    var xmlStr = GetPrmXml(parsedAddress.StreetLine, parsedAddress.City, parsedAddress.State, zip);
                    request.AddParameter("XML", xmlStr, ParameterType.GetOrPost);
                    var result = await _uspsClient.ExecuteTaskAsync<AddressValidateResponse>(request);

                    // Accepted only for HTTP 200 with at least one address whose Error list is
                    // present and empty; a missing Error list also counts as failure.
                    if (result.StatusCode == HttpStatusCode.OK && result.Data?.Addresses != null &&
                       result.Data.Addresses.Count > 0 && result.Data.Addresses[0]?.Error != null &&
                       result.Data.Addresses[0].Error.Count == 0)
                    {
                        // The text the parser kept before and after the address wraps the
                        // standardized address, so the surrounding text is preserved.
                        returnValues.Add($"{parsedAddress.PreData}{result.Data.Addresses[0].FullAddress}{parsedAddress.PostData}");
                    }
                    else
                    {
                        throw new UnableToFixAddressException();
                    }
                }
            });
            return returnValues;
        }

        /// <summary>
        /// SecurityElement.Escape turns &lt;, &gt;, &amp;, " and ' into entities, so "A &amp; B St"
        /// is sent as "A &amp;amp; B St". Escape returns null for null input, and Replace with null
        /// removes the placeholder, leaving that element empty.
        /// </summary>
        private string GetPrmXml(string street, string city, string state, string zip)
        {
            return ADDRESS_VERIFY_XML.Replace("{UserID}", USPS_API_ID)
                .Replace("{Street}", SecurityElement.Escape(street))
                .Replace("{City}", SecurityElement.Escape(city))
                .Replace("{State}", SecurityElement.Escape(state))
                .Replace("{ZIP}", SecurityElement.Escape(zip));
        }

        private class AddressValidateResponse
        {
            public List<Address> Addresses { get; set; }
        }

        private class Address
        {
            public string Address2 { get; set; }
            public string City { get; set; }
            public string State { get; set; }
            public string Zip5 { get; set; }
            public string Zip4 { get; set; }
            public List<AddressError> Error { get; set; }

            /// <summary>
            /// Two lines: the street, then City, State and Zip5-Zip4, e.g. "CITY, ST 12345-6789".
            /// </summary>
            public string FullAddress
            {
                get
                {
                    return $"{Address2}{Environment.NewLine}{City}, {State} {Zip5}-{Zip4}";
                }
            }
        }

        private class AddressError
        {
            public int Number { get; set; }
        }
    }
}
