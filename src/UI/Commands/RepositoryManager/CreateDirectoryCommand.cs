/*
 * Creates a new category under the given parent and moves any passed tree items into it. It then
 * refreshes the control, selects the new category and starts inline renaming of its entry.
 */
using System.Linq;
using System.Windows.Input;
using Fork.Settings;
using Fork.UI.UserControls;

namespace Fork.UI.Commands.RepositoryManager
{
	public class CreateDirectoryCommand : IUICommand, IForkCommand
	{
		public string Title => "New Folder";
		public KeyGesture Shortcut => null;
		public KeyGesture SecondaryShortcut => null;

		public void Execute(RepositoryManagerUserControl repositoryManager, ForkSettings.RepositoryManagerSettings.Category parent, RepositoryManagerTreeViewItem[] childrenToMove = null)
		{
			ForkSettings.RepositoryManagerSettings.Category category = ForkSettings.Default.RepositoryManager.AddNewCategory(parent);

			if (childrenToMove != null)
			{
				foreach (RepositoryManagerTreeViewItem item in childrenToMove)
				{
					// Only directory and repository items are moved; items of any other type are
					// skipped.
					switch (item)
					{
						case DirectoryItemViewModel directory:
							ForkSettings.Default.RepositoryManager.MoveCategory(directory.Category, category.Id);
							break;

						case RepositoryItemViewModel repository:
							ForkSettings.Default.RepositoryManager.MoveRepository(repository.Repository, category.Id);
							break;
					}
				}
			}

			repositoryManager.Refresh(false);
			repositoryManager.SelectDirectory(category);

			// The new folder's entry is taken as the first selected item after SelectDirectory. If
			// nothing is selected, no rename starts.
			RepositoryManagerTreeViewItem newCategoryEntry = repositoryManager.SelectedItems.FirstOrDefault();

			if (newCategoryEntry != null)
				newCategoryEntry.IsInEditMode = true;
		}
	}
}
