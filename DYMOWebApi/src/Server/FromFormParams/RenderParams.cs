namespace DYMO.WebApi.Server.FromFormParams
{
    /// <summary>
    /// The form fields of RenderLabel; form fields bind without regard to case, so labelXml fills labelxML.
    /// </summary>
    public class RenderParams
    {
        public string labelxML { get; set; }

        public string renderParamsXml { get; set; }
    }
}
