/*
 * Shows a git error's user-facing text in a message box with only an OK button, owned by the
 * repository control's window.
 */
using System.Windows;
using Fork.Git;
using Fork.UI.UserControls;

namespace Fork.UI.Dialogs
{
	public class ErrorWindow : MessageBoxWindow
	{
		public ErrorWindow(RepositoryUserControl repositoryUserControl, GitCommandError error)
			: base("Git Error", error.FriendlyDescription, "OK", null, false)
		{
			Owner = GetWindow(repositoryUserControl);
		}
	}
}
