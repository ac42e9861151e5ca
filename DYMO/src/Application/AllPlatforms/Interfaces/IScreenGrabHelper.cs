/*
 * Returns an image encoded as a Base64 string.
 */
namespace DYMO.Application.AllPlatforms.Interfaces
{
    public interface IScreenGrabHelper
    {
        string GetBase64Image();
    }
}
