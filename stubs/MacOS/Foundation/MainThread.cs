// Stand-in for the main run loop of the macOS host: one queue of work, run by the thread that called NSApplication.Main.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Foundation
{
	public static partial class MainThread
	{
		static readonly BlockingCollection<Action> _queue = new BlockingCollection<Action> ();
		static Thread _thread;
		static volatile bool _running;

		/// <summary>True while a run loop is going; work posted before that runs at once, on the caller's thread.</summary>
		public static bool IsRunning => _running;

		public static bool IsMainThread => _thread == null || Thread.CurrentThread == _thread;

		public static void Invoke (Action action)
		{
			if (!_running || IsMainThread) {
				action ();
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim ()) {
				_queue.Add (() => {
					try { action (); } catch (Exception e) { error = e; } finally { done.Set (); }
				});
				done.Wait ();
			}
			if (error != null)
				throw new AggregateException (error);
		}

		public static void Post (Action action)
		{
			if (!_running) {
				action ();
				return;
			}
			_queue.Add (action);
		}

		/// <summary>Runs the queued work on the calling thread until <see cref="Stop"/>.</summary>
		internal static void Run ()
		{
			_thread = Thread.CurrentThread;
			// As on the host, an await on the main thread goes on on the main thread.
			SynchronizationContext.SetSynchronizationContext (new MainThreadContext ());
			_running = true;
			while (_running) {
				if (_queue.TryTake (out var action, 50))
					action ();
			}
			_thread = null;
		}

		internal static void Stop ()
		{
			_running = false;
		}

		sealed class MainThreadContext : SynchronizationContext
		{
			public override void Post (SendOrPostCallback d, object state) => MainThread.Post (() => d (state));

			public override void Send (SendOrPostCallback d, object state) => MainThread.Invoke (() => d (state));

			public override SynchronizationContext CreateCopy () => this;
		}
	}
}
