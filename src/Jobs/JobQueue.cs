using System;
using System.Threading.Tasks;

namespace Fork.Jobs
{
	public enum JobFlags
	{
		Default = 0
	}

	/// <summary>
	/// Handed to a job while it runs; the queue offers no progress or cancellation yet.
	/// </summary>
	public class JobMonitor
	{
	}

	/// <summary>
	/// Runs a repository's jobs one after another, in the order they were added.
	/// </summary>
	public class JobQueue
	{
		private readonly object _lock = new object();
		private Task _last = Task.CompletedTask;

		/// <summary>
		/// Queues job to run off the UI thread; when background is false it runs at once on the
		/// caller's thread instead.
		/// </summary>
		public void Add(string title, Action<JobMonitor> job, JobFlags flags, bool background)
		{
			var monitor = new JobMonitor();
			if (!background)
			{
				job(monitor);
				return;
			}

			lock (_lock)
				_last = _last.ContinueWith(_ => job(monitor), TaskScheduler.Default);
		}
	}
}
