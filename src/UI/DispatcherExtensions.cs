using System;
using System.Windows.Threading;

namespace Fork.UI
{
	public static class DispatcherExtensions
	{
		/// <summary>
		/// Runs action later on the dispatcher's thread, without waiting for it.
		/// </summary>
		public static void Async(this Dispatcher dispatcher, Action action) => dispatcher.BeginInvoke(action);
	}
}
