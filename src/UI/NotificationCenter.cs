using System;
using Fork.Settings;

namespace Fork.UI
{
	/// <summary>
	/// Tells the open views of changes made elsewhere in the program.
	/// </summary>
	public class NotificationCenter
	{
		public static NotificationCenter Current { get; } = new NotificationCenter();

		public event EventHandler<EventArgs<ForkSettings.RepositoryManagerSettings.Repository>> RepositoryNameChanged;

		public void RaiseRepositoryNameChanged(object sender, ForkSettings.RepositoryManagerSettings.Repository repository)
			=> RepositoryNameChanged?.Invoke(sender, new EventArgs<ForkSettings.RepositoryManagerSettings.Repository>(repository));
	}
}
