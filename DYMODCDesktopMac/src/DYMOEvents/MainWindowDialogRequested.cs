/*
 * Event whose payload is a TaskCompletionSource<bool>, so a handler can send a true or false
 * result back.
 */
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using System.Threading.Tasks;

namespace DYMO.DCDesktop.Mac.DYMOEvents
{
    public class MainWindowDialogRequested : DYMOEvent<TaskCompletionSource<bool>>
    {
    }
}
