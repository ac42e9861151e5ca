// Stand-in for ObjCRuntime.Class of the macOS SDK: a class by its registered name or its managed type.
using System;
using Foundation;

namespace ObjCRuntime
{
	public partial class Class
	{
		readonly string _name;
		readonly Type _type;

		public Class (string name) { _name = name; }
		public Class (Type type) { _type = type; }

		internal bool Matches (NSObject obj) => _type != null ? _type.IsInstanceOfType (obj) : obj.GetType ().Name == _name;
	}
}
