// Stands in for the label engine of the maker's SDK: a contact (name, company, e-mails, phones, postal addresses).
using System.Collections.Generic;

namespace DYMO.LabelAPI
{
    public enum EAddressType { Unspecified, Home, Work, Other }

    public enum EPhoneType { Home, Work, Mobile, Pager, Other }

    public class DYMOContactEntry<T>
    {
        public DYMOContactEntry(T type, string value, bool isPrimary) { Type = type; Value = value; IsPrimary = isPrimary; }
        public T Type { get; }
        public string Value { get; }
        public bool IsPrimary { get; }
    }

    public class DYMOContact
    {
        public string FullName { get; set; }
        public string Company { get; set; }
        public string Occupation { get; set; }
        public List<DYMOContactEntry<EAddressType>> EMails { get; } = new List<DYMOContactEntry<EAddressType>>();
        public List<DYMOContactEntry<EPhoneType>> Phones { get; } = new List<DYMOContactEntry<EPhoneType>>();
        public List<DYMOContactEntry<EAddressType>> MailingAddresses { get; } = new List<DYMOContactEntry<EAddressType>>();

        public void AddEMail(EAddressType type, string value, bool isPrimary) => EMails.Add(new DYMOContactEntry<EAddressType>(type, value, isPrimary));
        public void AddPhone(EPhoneType type, string value, bool isPrimary) => Phones.Add(new DYMOContactEntry<EPhoneType>(type, value, isPrimary));
        public void AddMailingAddress(EAddressType type, string value, bool isPrimary) => MailingAddresses.Add(new DYMOContactEntry<EAddressType>(type, value, isPrimary));
    }
}
