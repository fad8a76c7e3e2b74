using System;
using System.ComponentModel;
using System.Threading;

namespace FirmwareDownloader
{
	public delegate void WorkCompletedEventHandler(object sender, WorkCompletedEventArgs e);

	public delegate void WorkMethod(Worker worker);

	/// <summary>
	/// Says how a piece of work of a Worker ended.
	/// </summary>
	public sealed class WorkCompletedEventArgs : EventArgs
	{
		public WorkCompletedEventArgs(bool canceled)
		{
			Canceled = canceled;
		}

		public bool Canceled { get; private set; }
	}

	/// <summary>
	/// Runs Work on a background thread and raises Completed when it ends, on the thread
	/// that started it (the UI thread), as BackgroundWorker does.
	/// </summary>
	public class Worker
	{
		public Worker(WorkMethod work)
		{
			Work = work;
		}

		public event WorkCompletedEventHandler Completed;

		public WorkMethod Work { get; set; }

		public bool IsBusy
		{
			get
			{
				return running;
			}
		}

		/// <summary>
		/// Set by Cancel; work that runs in steps stops between them once it is set.
		/// </summary>
		protected bool Canceled
		{
			get
			{
				return canceled;
			}
		}

		public void Start()
		{
			AsyncOperation operation = AsyncOperationManager.CreateOperation(null);
			canceled = false;
			running = true;
			thread = new Thread(delegate()
			{
				Work(this);
				operation.PostOperationCompleted(delegate
				{
					running = false;
					if (Completed != null)
					{
						Completed(this, new WorkCompletedEventArgs(canceled));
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
		public void Cancel(bool wait)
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
