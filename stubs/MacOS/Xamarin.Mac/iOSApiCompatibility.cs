// Stand-in for the Xamarin.Mac.iOSApiCompatibility namespace of the macOS SDK, which the desktop app names in a using
// line but takes nothing from: it holds no public type.
namespace Xamarin.Mac.iOSApiCompatibility
{
	static class Namespace
	{
	}
}
