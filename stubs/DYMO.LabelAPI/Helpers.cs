// Stands in for the label engine of the maker's SDK: its switches for the host.
namespace DYMO.LabelAPI.Helpers
{
    public static class DYMOSDKHelper
    {
        /// <summary>Asks for the 32-bit printing support on Windows; nothing reads it on this machine.</summary>
        public static bool ForceLoadPrintingSupportx86 { get; set; }
    }
}
