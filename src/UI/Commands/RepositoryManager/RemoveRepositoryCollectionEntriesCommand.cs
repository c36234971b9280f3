/*
 * Removes the selected tree entries from the repository manager after a confirmation dialog, then
 * refreshes the control and selects the first repository. The type of the first item decides
 * whether repositories or categories are removed. Items of the other type are dropped by the
 * CompactMap filter, so a mixed selection removes only one kind.
 */
using System;
using System.Windows.Input;
using Fork.Settings;
using Fork.UI.Dialogs;
using Fork.UI.UserControls;

namespace Fork.UI.Commands.RepositoryManager
{
	public class RemoveRepositoryCollectionEntriesCommand : IUICommand, IForkCommand
	{
		public string Title => "Remove...";

		public KeyGesture Shortcut { get; } = new KeyGesture(Key.Delete);
		public KeyGesture SecondaryShortcut => null;

		public void Execute(RepositoryManagerUserControl repositoryManager, RepositoryManagerTreeViewItem[] items)
		{
			// An empty selection does nothing. A first item that is neither a repository nor a
			// directory throws.
			if (items.Length == 0)
				return;

			if (items[0] is RepositoryItemViewModel)
			{
				var repositories = items.CompactMap( x => (x as RepositoryItemViewModel)?.Repository );
				// The dialog count is the number of repository items after filtering, not the full
				// selection length.
				if (!RepositoryPromptConfirmation(repositories.Length))
					return;

				ForkSettings.Default.RepositoryManager.RemoveRepositories(repositories);
			}
			else if (items[0] is DirectoryItemViewModel)
			{
				if (!DirectoryPromptConfirmation())
					return;

				ForkSettings.Default.RepositoryManager.RemoveCategories(items.CompactMap(x => (x as DirectoryItemViewModel)?.Category));
			}
			else
			{
				throw new InvalidOperationException();
			}

			repositoryManager.Refresh(true);
			repositoryManager.SelectFirstRepository();
		}

		/// <summary>
		/// Chooses singular or plural wording from the count. Any count other than 1 uses the
		/// plural text.
		/// </summary>
		private bool RepositoryPromptConfirmation(int count)
		{
			string header = count == 1 ? "Do you want to remove the selected repository from Fork?" : $"Do you want to remove {count} selected repositories from Fork?";
			string message = count == 1 ? "The repository will remain on disk" : "The repositories will remain on disk";

			MessageBoxWindow messageBox = new MessageBoxWindow(header, message, "Remove", "Cancel", true);

			// ShowDialog returns a nullable bool. Closing the dialog without a choice yields null,
			// which is treated as Cancel.
			return messageBox.ShowDialog() ?? false;
		}

		private bool DirectoryPromptConfirmation()
		{
			const string header = "Do you want to remove the selected categories from Fork?";
			const string message = "Included repositories will be moved to the root.";

			MessageBoxWindow messageBox = new MessageBoxWindow(header, message, "Remove", "Cancel", true);

			return messageBox.ShowDialog() ?? false;
		}
	}
}
