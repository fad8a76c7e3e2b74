using System;
using System.ComponentModel;
using System.Threading;

namespace FirmwareDownloader
{
	public delegate void GDelegate5(object sender, GEventArgs2 e);

	public delegate void GDelegate6(GClass18 worker);

	/// <summary>
	/// Says how a piece of work of a GClass18 ended.
	/// </summary>
	public sealed class GEventArgs2 : EventArgs
	{
		public GEventArgs2(bool canceled)
		{
			Canceled = canceled;
		}

		public bool Canceled { get; private set; }
	}

	/// <summary>
	/// Runs GDelegate6_0 on a background thread and raises Event_2 when it ends, on the thread
	/// that started it (the UI thread), as BackgroundWorker does.
	/// </summary>
	public class GClass18
	{
		public GClass18(GDelegate6 work)
		{
			GDelegate6_0 = work;
		}

		public event GDelegate5 Event_2;

		public GDelegate6 GDelegate6_0 { get; set; }

		public bool Boolean_0
		{
			get
			{
				return running;
			}
		}

		/// <summary>
		/// Set by method_1; work that runs in steps stops between them once it is set.
		/// </summary>
		protected bool Canceled
		{
			get
			{
				return canceled;
			}
		}

		public void method_0()
		{
			AsyncOperation operation = AsyncOperationManager.CreateOperation(null);
			canceled = false;
			running = true;
			thread = new Thread(delegate()
			{
				GDelegate6_0(this);
				operation.PostOperationCompleted(delegate
				{
					running = false;
					if (Event_2 != null)
					{
						Event_2(this, new GEventArgs2(canceled));
					}
				}, null);
			});
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Ends the work early: it is reported as canceled. With wait, blocks until the thread has
		/// ended; the UI thread and the work itself call it without.
		/// </summary>
		public void method_1(bool wait)
		{
			canceled = true;
			if (wait && thread != null)
			{
				thread.Join();
			}
		}

		private Thread thread;

		private volatile bool running;

		private volatile bool canceled;
	}
}
