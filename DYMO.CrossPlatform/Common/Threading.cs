using System;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	/// <summary>
	/// Runs work on the UI's main thread; a platform exports its own with Override.
	/// </summary>
	public interface IThreadHelper
	{
		void InvokeOnMainThread (Action action);
	}
}

namespace DYMO.CrossPlatform.Common.Shared.Helpers
{
	/// <summary>
	/// Base of the thread helpers: where a platform has no main-thread queue, the work runs at once on the caller's thread.
	/// </summary>
	public abstract class BaseThreadHelper : IThreadHelper
	{
		public virtual void InvokeOnMainThread (Action action)
		{
			action ();
		}
	}

	[DYMOExport (typeof (IThreadHelper), true)]
	public class ThreadHelper : BaseThreadHelper
	{
	}
}
