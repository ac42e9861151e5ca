using System.Collections.Generic;
using Newtonsoft.Json;

namespace DYMO.Application.Shared.Helpers
{
    public class ListConnectionsResponse
    {
        [JsonProperty("connections")]
        public List<Person> Connections { get; set; }
    }

    public class Person
    {
        [JsonProperty("names")]
        public List<Name> Names { get; set; }

        [JsonProperty("organizations")]
        public List<Organization> Organizations { get; set; }

        [JsonProperty("emailAddresses")]
        public List<EmailAddress> EmailAddresses { get; set; }

        [JsonProperty("phoneNumbers")]
        public List<PhoneNumber> PhoneNumbers { get; set; }

        [JsonProperty("addresses")]
        public List<Address> Addresses { get; set; }
    }

    public class Name
    {
        /// <summary>
        /// The whole name as the user typed it.
        /// </summary>
        [JsonProperty("unstructuredName")]
        public string UnstructuredName { get; set; }
    }

    public class Organization
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class EmailAddress
    {
        /// <summary>
        /// "home", "work", "other" or a custom label.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    public class PhoneNumber
    {
        /// <summary>
        /// "home", "work", "mobile", "pager", "other" or a custom label.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    public class Address
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// The whole postal address, its lines separated by line breaks.
        /// </summary>
        [JsonProperty("formattedValue")]
        public string FormattedValue { get; set; }
    }
}
