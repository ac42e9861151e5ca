namespace DYMO.WebApi.Models
{
    /// <summary>
    /// The body of update-to-consumable: a label's XML and the name of the label type it changes to.
    /// </summary>
    public class UpdateConsumable
    {
        public string CurrentLabelXml { get; set; }

        public string NewLabelName { get; set; }
    }
}
