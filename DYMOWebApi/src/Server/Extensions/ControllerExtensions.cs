namespace DYMO.WebApi.Server.Extensions
{
    /// <summary>
    /// DymoDLSSDKController imports this namespace but calls none of its members; this class only makes the namespace
    /// exist.
    /// </summary>
    internal static class ControllerExtensions
    {
    }
}
