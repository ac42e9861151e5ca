/*
 * Starts a file as a process, optionally closing the current application.
 */
namespace DYMO.Application.AllPlatforms.Interfaces
{
    public interface IProcessHelper
    {
        void StartProcess(string file, bool closeCurrentApp = false);
    }
}
