// Part of the stand-in's main run loop: a nested run, as a modal session on the host runs one.
using System;

namespace Foundation
{
	public static partial class MainThread
	{
		/// <summary>Does the queued work on the main thread until the condition holds or the loop stops.</summary>
		internal static void RunUntil (Func<bool> done)
		{
			while (_running && !done ()) {
				if (_queue.TryTake (out var action, 50))
					action ();
			}
		}
	}
}
