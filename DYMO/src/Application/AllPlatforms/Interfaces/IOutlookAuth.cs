/*
 * Obtains an access token string asynchronously for the requested authorization scopes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DYMO.Application.AllPlatforms.Interfaces
{
    public interface IOutlookAuth
    {
        Task<string> GetAccessToken(IEnumerable<string> authScopes);
    }
}
