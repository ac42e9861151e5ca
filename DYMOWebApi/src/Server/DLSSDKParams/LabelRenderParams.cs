namespace DYMO.WebApi.Server.DLSSDKParams
{
    /// <summary>
    /// The render parameters XML of RenderLabel (root element LabelRenderParams). RenderLabel only checks that it
    /// reads; none of its values change the preview, so no element is mapped.
    /// </summary>
    public class LabelRenderParams
    {
    }
}
