/*
 * Corrects one address or a batch asynchronously, each result a string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DYMO.Application.AllPlatforms.Interfaces
{
    public interface IAddressFixer
    {
        Task<string> CorrectAddress(string address);
        Task<IEnumerable<string>> CorrectAddresses(params string[] addresses);
    }
}
