// Stands in for the label engine of the maker's SDK and the common library shipped with it (DYMO.Common): namespaces
// of them that the code imports without calling anything in them. C# knows a namespace of another assembly only by the types in it, so each holds one empty marker.
namespace DYMO.LabelAPI.EventArg { /// <summary>Marks the namespace.</summary>
    public static class Namespace { } }
namespace DYMO.LabelAPI.Extensions { /// <summary>Marks the namespace.</summary>
    public static class Namespace { } }
namespace DYMO.LabelAPI.Hardware { /// <summary>Marks the namespace.</summary>
    public static class Namespace { } }
namespace DYMO.LabelAPI.Json { /// <summary>Marks the namespace.</summary>
    public static class Namespace { } }
namespace DYMO.LabelAPI.Labels.Interfaces { /// <summary>Marks the namespace.</summary>
    public static class Namespace { } }
namespace DYMO.LabelAPI.Layouts.Element { /// <summary>Marks the namespace.</summary>
    public static class Namespace { } }
namespace DYMO.LabelAPI.NLog { /// <summary>Marks the namespace.</summary>
    public static class Namespace { } }
namespace DYMO.LabelAPI.Object { /// <summary>Marks the namespace.</summary>
    public static class Namespace { } }
namespace DYMO.LabelAPI.Objects { /// <summary>Marks the namespace.</summary>
    public static class Namespace { } }
namespace DYMO.LabelAPI.Printing { /// <summary>Marks the namespace.</summary>
    public static class Namespace { } }
namespace DYMO.LabelAPI.UnitConverter { /// <summary>Marks the namespace.</summary>
    public static class Namespace { } }
namespace DYMO.Common { /// <summary>Marks the namespace.</summary>
    public static class Namespace { } }
namespace DYMO.Common.DrawingExtensions { /// <summary>Marks the namespace.</summary>
    public static class Namespace { } }
