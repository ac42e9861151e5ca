// Stand-in for the registration attributes of the macOS SDK (Register, Outlet, Action, Export): plain markers read by reflection.
using System;

namespace Foundation
{
	[AttributeUsage (AttributeTargets.Class)]
	public sealed partial class RegisterAttribute : Attribute
	{
		public RegisterAttribute () { }
		public RegisterAttribute (string name) { Name = name; }
		public RegisterAttribute (string name, bool isWrapper) { Name = name; IsWrapper = isWrapper; }
		public string Name { get; set; }
		public bool IsWrapper { get; set; }
	}

	[AttributeUsage (AttributeTargets.Property)]
	public sealed partial class OutletAttribute : Attribute
	{
		public OutletAttribute () { }
		public OutletAttribute (string name) { Name = name; }
		public string Name { get; set; }
	}

	[AttributeUsage (AttributeTargets.Method)]
	public sealed partial class ActionAttribute : Attribute
	{
		public ActionAttribute () { }
		public ActionAttribute (string selector) { Selector = selector; }
		public string Selector { get; set; }
	}

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor)]
	public sealed partial class ExportAttribute : Attribute
	{
		public ExportAttribute () { }
		public ExportAttribute (string selector) { Selector = selector; }
		public string Selector { get; set; }
	}
}
