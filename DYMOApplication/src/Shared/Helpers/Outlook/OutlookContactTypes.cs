/*
 * Json.NET models for a contact list response: a page of entries plus a paging link, each entry
 * holding a name, phone lists, email objects and three postal addresses, and an address that can
 * render itself as two display lines.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DYMO.Application.Shared.Helpers.Outlook
{
    public class OutlookContactFeed
    {
        /// <summary>
        /// OData paging link, absent or null on the last page.
        /// </summary>
        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }

        [JsonProperty("value")]
        public List<OutlookContactEntry> Entries { get; set; }

    }

    public class OutlookContactEntry
    {
        [JsonProperty("displayName")]
        public string FullName { get; set; }

        /// <summary>
        /// No JsonProperty here; Json.NET still matches "jobTitle" to this name because its default
        /// property matching ignores case.
        /// </summary>
        public string JobTitle { get; set; }

        public string CompanyName { get; set; }

        [JsonProperty("mobilePhone")]
        public string MobilePhone { get; set; }

        [JsonProperty("homePhones")]
        public List<string> HomePhones { get; set; }

        [JsonProperty("businessPhones")]
        public List<string> WorkPhones { get; set; }

        [JsonProperty("emailAddresses")]
        public List<OutlookEmail> Emails { get; set; }

        [JsonProperty("otherAddress")]
        public OutlookPostalAddress OtherPostalAddress { get; set; }

        [JsonProperty("homeAddress")]
        public OutlookPostalAddress HomePostalAddress { get; set; }

        [JsonProperty("businessAddress")]
        public OutlookPostalAddress WorkPostalAddress { get; set; }
    }

    public class OutlookPostalAddress
    {
        [JsonProperty("street")]
        public string Street { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("postalcode")]
        public string PostalCode { get; set; }

        /// <summary>
        /// Returns empty only when all four parts are blank; otherwise "1 Main St", "Springfield",
        /// "IL", "62701" gives "1 Main St", a newline, then "Springfield, IL 62701", and null parts
        /// format as empty while the comma and spaces remain.
        /// </summary>
        public string FullAddress
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Street) && string.IsNullOrWhiteSpace(City) && string.IsNullOrWhiteSpace(State) && string.IsNullOrWhiteSpace(PostalCode))
                {
                    return string.Empty;
                }

                return string.Format("{0}{1}{2}, {3} {4}", Street, Environment.NewLine, City, State, PostalCode);
            }
        }
    }

    public class OutlookEmail
    {
        [JsonProperty("address")]
        public string Value { get; set; }
    }

}
