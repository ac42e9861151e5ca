// Stand-in for ObjCRuntime.Selector of the macOS SDK: an action's name, matched against [Action] and [Export] methods.
namespace ObjCRuntime
{
	public partial class Selector
	{
		public Selector (string name)
		{
			Name = name;
		}

		public string Name { get; }

		public override string ToString () => Name;
	}
}
