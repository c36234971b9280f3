/*
 * Shows a folder picker over owner and returns whether the user confirmed it; path gets the
 * dialog's folder name either way.
 */
using System.Windows;
using Microsoft.Win32;

namespace Fork.UI
{
	public static class OpenDialog
	{
		public static bool SelectDirectory(Window owner, string title, string initialDirectory, out string path)
		{
			var dialog = new OpenFolderDialog { Title = title, InitialDirectory = initialDirectory };
			var selected = dialog.ShowDialog(owner) == true;
			path = dialog.FolderName;
			return selected;
		}
	}
}
