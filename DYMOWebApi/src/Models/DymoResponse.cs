namespace DYMO.WebApi.Models
{
    /// <summary>
    /// The answer of the api/addin endpoints: whether the call worked, its value and an error text.
    /// </summary>
    public class DymoResponse
    {
        public static DymoResponse Create()
        {
            return new DymoResponse();
        }

        public bool Status { get; set; }

        public object ResponseValue { get; set; }

        public string Error { get; set; }
    }
}
