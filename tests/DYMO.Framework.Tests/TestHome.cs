using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace DYMO.Framework.Tests
{
	/// <summary>Every test of this assembly runs with HOME (and so the documents folder, its log and address book) in a temporary folder.</summary>
	static class TestHome
	{
		[ModuleInitializer]
		internal static void Init ()
		{
			var home = Path.Combine (Path.GetTempPath (), "dymo-framework-" + Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (Path.Combine (home, "Documents"));
			Environment.SetEnvironmentVariable ("HOME", home);
		}
	}
}
