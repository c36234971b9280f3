/*
 * Bound to F2, this command puts the given tree item into inline edit mode; a null item is
 * ignored.
 */
using System.Windows.Input;
using Fork.UI.UserControls;

namespace Fork.UI.Commands.RepositoryManager
{
	public class RenameRepositoryCollectionEntryCommand : IUICommand, IForkCommand
	{
		public string Title => "Rename";

		public KeyGesture Shortcut { get; } = new KeyGesture(Key.F2);
		public KeyGesture SecondaryShortcut => null;

		public void Execute([Null] RepositoryManagerTreeViewItem itemToRename)
		{
			if (itemToRename == null)
				return;

			itemToRename.IsInEditMode = true;
		}
	}
}
