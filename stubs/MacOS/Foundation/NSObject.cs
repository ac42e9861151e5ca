// Stand-in for Foundation.NSObject of the macOS SDK: a managed object with a fake handle, and the main-thread calls.
using System;

namespace Foundation
{
	public partial class NSObject : IDisposable
	{
		public NSObject ()
		{
		}

		public NSObject (IntPtr handle)
		{
			Handle = handle;
		}

		public IntPtr Handle { get; protected set; }

		public void InvokeOnMainThread (Action action) => MainThread.Invoke (action);

		public void BeginInvokeOnMainThread (Action action) => MainThread.Post (action);

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
		}
	}

	public partial class NSString : NSObject
	{
		readonly string _value;

		public NSString (string value)
		{
			_value = value;
		}

		public static implicit operator NSString (string value) => value == null ? null : new NSString (value);

		public static implicit operator string (NSString value) => value?._value;

		public override string ToString () => _value;

		public override bool Equals (object obj) => obj is NSString other && other._value == _value;

		public override int GetHashCode () => _value?.GetHashCode () ?? 0;
	}

	public partial class NSNotification : NSObject
	{
		public NSNotification (string name, NSObject obj = null)
		{
			Name = name;
			Object = obj;
		}

		public string Name { get; }

		public NSObject Object { get; }
	}

	public partial struct NSOperatingSystemVersion
	{
		public nint Major, Minor, PatchVersion;

		public NSOperatingSystemVersion (nint major, nint minor, nint patchVersion)
		{
			Major = major;
			Minor = minor;
			PatchVersion = patchVersion;
		}
	}

	public partial class NSProcessInfo : NSObject
	{
		/// <summary>The stand-in host reports this macOS version.</summary>
		static readonly Version HostVersion = new Version (10, 15, 0);

		public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo ();

		public bool IsOperatingSystemAtLeastVersion (NSOperatingSystemVersion version)
		{
			return HostVersion >= new Version ((int)version.Major, (int)version.Minor, (int)version.PatchVersion);
		}
	}
}
