/*
 * Contract for a contacts source, with an enum of the two providers and a class of Google client
 * ID and secret constants. GetContacts takes an access token string, such as the one
 * GetAccessToken yields.
 */
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI;

namespace DYMO.Application.Interfaces
{
    public enum EContactProvider
    {
        Google,
        Outlook
    }

    public static class GoogleAuthConstants
    {
        public const string GOOG_AUTH_ID = "YOUR_GOOGLE_CLIENT_ID";
        public const string GOOG_AUTH_SECRET = "YOUR_GOOGLE_CLIENT_SECRET";
    }

    public interface IContactsHelper
    {
        EContactProvider ContactProvider { get; }

        string ContactProviderIconURL { get; }

        Task<string> GetAccessToken();

        Task<EnumerableCollection<DYMOContact>> GetContacts(string accessToken);
    }
}
