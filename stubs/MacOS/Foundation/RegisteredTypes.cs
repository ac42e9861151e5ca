// Part of the macOS stand-in: finds the class that a storyboard or the host names, by its [Register] name or its
// class name, looking first in the program that called NSApplication.Main.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Foundation
{
	public static partial class RegisteredTypes
	{
		public static Assembly MainAssembly { get; set; }

		public static Type Find (string name)
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies ().Where (a => !a.IsDynamic).ToList ();
			if (MainAssembly != null) {
				assemblies.Remove (MainAssembly);
				assemblies.Insert (0, MainAssembly);
			}
			foreach (var assembly in assemblies) {
				var type = Types (assembly).FirstOrDefault (t => t.GetCustomAttribute<RegisterAttribute> (false)?.Name == name)
					?? Types (assembly).FirstOrDefault (t => t.Name == name && typeof (NSObject).IsAssignableFrom (t));
				if (type != null)
					return type;
			}
			return null;
		}

		static IEnumerable<Type> Types (Assembly assembly)
		{
			try {
				return assembly.GetTypes ();
			} catch (ReflectionTypeLoadException e) {
				return e.Types.Where (t => t != null);
			}
		}

		/// <summary>Creates an instance the way the host does: through the (IntPtr) constructor where there is one.</summary>
		public static object Create (Type type)
		{
			var handleConstructor = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new [] { typeof (IntPtr) }, null);
			if (handleConstructor != null)
				return handleConstructor.Invoke (new object [] { IntPtr.Zero });
			return Activator.CreateInstance (type, true);
		}
	}
}
