// Stand-in for CoreFoundation.DispatchQueue of the macOS SDK: the main queue is the stand-in host's main-thread queue.
using System;
using Foundation;

namespace CoreFoundation
{
	public partial class DispatchQueue
	{
		public static DispatchQueue MainQueue { get; } = new DispatchQueue ();

		public void DispatchAsync (Action action) => MainThread.Post (action);
	}
}
