// Stands in for the label engine of the maker's SDK: the entry forms of a QR code (text, web page, e-mail, phone, SMS,
// business card), each composing the QR code's text from its fields and reading them back from it.
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Interfaces
{
    /// <summary>The fields of a QR code's entry form; setting a field rewrites the QR code's data.</summary>
    public interface IDataHolder : INotifyPropertyChanged
    {
        EQRCodeType QRCodeType { get; }
        /// <summary>The QR code's text composed from the fields.</summary>
        string Text { get; }
    }
}

namespace DYMO.LabelAPI
{
    public abstract class DataHolder : IDataHolder
    {
        private readonly QRCodeObject _owner;
        private readonly System.Collections.Generic.Dictionary<string, string> _fields = new System.Collections.Generic.Dictionary<string, string>();

        protected DataHolder(QRCodeObject owner) { _owner = owner; }

        public abstract EQRCodeType QRCodeType { get; }
        public abstract string Text { get; }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The entry form of the QR code's type, its fields read from the QR code's text.</summary>
        internal static DataHolder For(QRCodeObject o)
        {
            DataHolder h = o.QRDataType switch
            {
                EQRCodeType.WebPage => new WebPageDataHolder(o),
                EQRCodeType.Email => new EmailDataHolder(o),
                EQRCodeType.Phone => new PhoneDataHolder(o),
                EQRCodeType.SMS => new SMSDataHolder(o),
                EQRCodeType.VCard => new VCardDataHolder(o),
                _ => new TextDataHolder(o),
            };
            h.Parse(o.Data?.Text ?? "");
            return h;
        }

        protected abstract void Parse(string text);

        protected string Get([CallerMemberName] string name = null) => _fields.TryGetValue(name, out string v) ? v : "";

        protected void Set(string value, [CallerMemberName] string name = null)
        {
            _fields[name] = value ?? "";
            _owner.SetDataFromHolder(Text);
            Raise(name);
            foreach (var p in GetType().GetProperties().Where(p => p.Name.StartsWith("Is") && p.Name.EndsWith("Valid"))) Raise(p.Name);
        }

        /// <summary>Sets a field while reading the QR code's text (the text is not rewritten).</summary>
        protected void Init(string name, string value) => _fields[name] = value ?? "";

        protected void Raise(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        protected static bool Fits(string s, int max) => s.Length <= max;
        protected static bool IsPhone(string s) => Fits(s, 30) && s.All(c => char.IsDigit(c) || "+-() .".Contains(c));
        protected static bool IsEmail(string s, int max) => Fits(s, max) && (s.Length == 0 || (s.IndexOf('@') > 0 && s.IndexOf('@') < s.Length - 1));

        /// <summary>Escapes the separators of the MATMSG and vCard forms.</summary>
        protected static string Esc(string s) => s.Replace("\\", "\\\\").Replace(";", "\\;").Replace(":", "\\:").Replace(",", "\\,").Replace("\n", "\\n");
        protected static string Unesc(string s) => s.Replace("\\n", "\n").Replace("\\,", ",").Replace("\\:", ":").Replace("\\;", ";").Replace("\\\\", "\\");

        /// <summary>Splits at separators not escaped by a backslash.</summary>
        protected static string[] Split(string s, char sep)
        {
            var parts = new System.Collections.Generic.List<string>();
            var cur = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { cur.Append(s, i, 2); i++; }
                else if (s[i] == sep) { parts.Add(cur.ToString()); cur.Clear(); }
                else cur.Append(s[i]);
            }
            parts.Add(cur.ToString());
            return parts.ToArray();
        }
    }

    public class TextDataHolder : DataHolder
    {
        public TextDataHolder(QRCodeObject owner) : base(owner) { }
        public override EQRCodeType QRCodeType => EQRCodeType.Text;
        public string Value { get => Get(); set => Set(value); }
        public bool IsValid => Fits(Value, 1000);
        public override string Text => Value;
        protected override void Parse(string text) => Init(nameof(Value), text);
    }

    public class WebPageDataHolder : DataHolder
    {
        public WebPageDataHolder(QRCodeObject owner) : base(owner) { }
        public override EQRCodeType QRCodeType => EQRCodeType.WebPage;
        public string Address { get => Get(); set => Set(value); }
        public bool IsValid => Fits(Address, 160) && !Address.Any(char.IsWhiteSpace);
        public override string Text => Address;
        protected override void Parse(string text) => Init(nameof(Address), text);
    }

    /// <summary>An e-mail as MATMSG:TO:…;SUB:…;BODY:…;;</summary>
    public class EmailDataHolder : DataHolder
    {
        public EmailDataHolder(QRCodeObject owner) : base(owner) { }
        public override EQRCodeType QRCodeType => EQRCodeType.Email;
        public string To { get => Get(); set => Set(value); }
        public string Subject { get => Get(); set => Set(value); }
        public string Message { get => Get(); set => Set(value); }
        public bool IsToValid => IsEmail(To, 78);
        public bool IsSubjectValid => Fits(Subject, 78);
        public bool IsMessageValid => Fits(Message, 1000);
        public override string Text => $"MATMSG:TO:{Esc(To)};SUB:{Esc(Subject)};BODY:{Esc(Message)};;";

        protected override void Parse(string text)
        {
            if (!text.StartsWith("MATMSG:")) return;
            foreach (string part in Split(text.Substring(7), ';'))
            {
                int i = part.IndexOf(':');
                if (i < 0) continue;
                string key = part.Substring(0, i), value = Unesc(part.Substring(i + 1));
                if (key == "TO") Init(nameof(To), value);
                else if (key == "SUB") Init(nameof(Subject), value);
                else if (key == "BODY") Init(nameof(Message), value);
            }
        }
    }

    /// <summary>A phone number as TEL:…</summary>
    public class PhoneDataHolder : DataHolder
    {
        public PhoneDataHolder(QRCodeObject owner) : base(owner) { }
        public override EQRCodeType QRCodeType => EQRCodeType.Phone;
        public string PhoneNumber { get => Get(); set => Set(value); }
        public bool IsValid => IsPhone(PhoneNumber);
        public override string Text => "TEL:" + PhoneNumber;
        protected override void Parse(string text) => Init(nameof(PhoneNumber), text.StartsWith("TEL:") ? text.Substring(4) : "");
    }

    /// <summary>A text message as SMSTO:number:message</summary>
    public class SMSDataHolder : DataHolder
    {
        public SMSDataHolder(QRCodeObject owner) : base(owner) { }
        public override EQRCodeType QRCodeType => EQRCodeType.SMS;
        public string PhoneNumber { get => Get(); set => Set(value); }
        public string Message { get => Get(); set => Set(value); }
        public bool IsPhoneNumberValid => IsPhone(PhoneNumber);
        public bool IsMessageValid => Fits(Message, 160);
        public override string Text => $"SMSTO:{PhoneNumber}:{Message}";

        protected override void Parse(string text)
        {
            if (!text.StartsWith("SMSTO:")) return;
            string rest = text.Substring(6);
            int i = rest.IndexOf(':');
            Init(nameof(PhoneNumber), i < 0 ? rest : rest.Substring(0, i));
            Init(nameof(Message), i < 0 ? "" : rest.Substring(i + 1));
        }
    }

    /// <summary>A business card as a vCard 3.0.</summary>
    public class VCardDataHolder : DataHolder
    {
        public VCardDataHolder(QRCodeObject owner) : base(owner) { }
        public override EQRCodeType QRCodeType => EQRCodeType.VCard;
        public string FirstName { get => Get(); set => Set(value); }
        public string LastName { get => Get(); set => Set(value); }
        public string Company { get => Get(); set => Set(value); }
        public string Title { get => Get(); set => Set(value); }
        public string PhoneNumber { get => Get(); set => Set(value); }
        public string Address { get => Get(); set => Set(value); }
        public string Email { get => Get(); set => Set(value); }
        public string Webpage { get => Get(); set => Set(value); }
        public bool IsVCardFirstNameValid => Fits(FirstName, 78);
        public bool IsVCardLastNameValid => Fits(LastName, 78);
        public bool IsVCardPhoneNumberValid => IsPhone(PhoneNumber);
        public bool IsVCardEmailValid => IsEmail(Email, 78);

        /// <summary>Fills the card from a contact: its name (last word the last name), company, title, and primary phone, address and e-mail.</summary>
        public DYMOContact SelectedContact
        {
            set
            {
                string name = (value?.FullName ?? "").Trim();
                int i = name.LastIndexOf(' ');
                string Primary<T>(System.Collections.Generic.List<DYMOContactEntry<T>> l) => (l.FirstOrDefault(e => e.IsPrimary) ?? l.FirstOrDefault())?.Value ?? "";
                FirstName = i < 0 ? name : name.Substring(0, i);
                LastName = i < 0 ? "" : name.Substring(i + 1);
                Company = value?.Company;
                Title = value?.Occupation;
                PhoneNumber = value == null ? "" : Primary(value.Phones);
                Address = value == null ? "" : Primary(value.MailingAddresses);
                Email = value == null ? "" : Primary(value.EMails);
            }
        }

        public override string Text
        {
            get
            {
                var sb = new StringBuilder("BEGIN:VCARD\nVERSION:3.0\n");
                sb.Append($"N:{Esc(LastName)};{Esc(FirstName)}\nFN:{Esc((FirstName + " " + LastName).Trim())}\n");
                void Line(string key, string value) { if (value.Length > 0) sb.Append(key).Append(':').Append(Esc(value)).Append('\n'); }
                Line("ORG", Company);
                Line("TITLE", Title);
                Line("TEL", PhoneNumber);
                if (Address.Length > 0) sb.Append("ADR:;;").Append(Esc(Address)).Append('\n');
                Line("EMAIL", Email);
                Line("URL", Webpage);
                return sb.Append("END:VCARD").ToString();
            }
        }

        protected override void Parse(string text)
        {
            if (!text.StartsWith("BEGIN:VCARD")) return;
            foreach (string line in text.Split('\n'))
            {
                int i = line.IndexOf(':');
                if (i < 0) continue;
                string key = line.Substring(0, i), value = line.Substring(i + 1);
                switch (key)
                {
                    case "N": string[] n = Split(value, ';'); Init(nameof(LastName), Unesc(n[0])); Init(nameof(FirstName), n.Length > 1 ? Unesc(n[1]) : ""); break;
                    case "ORG": Init(nameof(Company), Unesc(value)); break;
                    case "TITLE": Init(nameof(Title), Unesc(value)); break;
                    case "TEL": Init(nameof(PhoneNumber), Unesc(value)); break;
                    case "ADR": Init(nameof(Address), Unesc(Split(value, ';').Last())); break;
                    case "EMAIL": Init(nameof(Email), Unesc(value)); break;
                    case "URL": Init(nameof(Webpage), Unesc(value)); break;
                }
            }
        }
    }
}
