using System.Collections.Generic;
using System.Xml.Serialization;

namespace DYMO.WebApi.Server.DLSSDKParams
{
    /// <summary>
    /// The label set XML of PrintLabel: one LabelRecord per label to print, each with the text of the label's
    /// objects by name, e.g. &lt;LabelSet&gt;&lt;LabelRecord&gt;&lt;ObjectData Name="Text"&gt;Hello&lt;/ObjectData&gt;&lt;/LabelRecord&gt;&lt;/LabelSet&gt;.
    /// </summary>
    public class LabelSet
    {
        [XmlElement("LabelRecord")]
        public List<LabelRecord> LabelRecordList { get; set; } = new List<LabelRecord>();
    }

    public class LabelRecord
    {
        [XmlElement("ObjectData")]
        public List<ObjectData> ObjectDataList { get; set; } = new List<ObjectData>();
    }

    public class ObjectData
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlText]
        public string Text { get; set; }
    }
}
