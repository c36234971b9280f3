/*
 * Shows the saved repositories and their folders as a tree of view models built from the settings,
 * with its own multi-selection, context menu, shortcuts, drag and drop and in-place renaming.
 * Refresh rebuilds the whole tree under a new root section. It carries expanded folders over by
 * category id and, when asked, selected rows by their settings entries. Mouse handlers set
 * selection on the view models rather than through the TreeView. A plain press on an already
 * selected row waits for button-up before narrowing the selection, so a drag can still carry every
 * selected row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Fork.Settings;
using Fork.UI.Commands;
using Fork.UI.Commands.RepositoryManager;
using Fork.UI.Controls;

namespace Fork.UI.UserControls
{
	/// <summary>
	/// The tree of saved repositories and their folders.
	/// </summary>
	public partial class RepositoryManagerUserControl : UserControl
	{
		/// <summary>
		/// Each entry feeds both a context menu item and the key handler, so a command added here
		/// gets both; a null shortcut means menu only.
		/// </summary>
		private readonly (string Title, KeyGesture Shortcut, Action Execute)[] _commands;
		/// <summary>
		/// Ids of expanded folders, kept across rebuilds because Refresh creates new view models
		/// every time.
		/// </summary>
		private HashSet<int> _expandedCategoryIds = new HashSet<int>();
		private RepositorySectionItemViewModel _section;
		/// <summary>
		/// True while the tree is built, so expansion changes raised by new folder rows do not
		/// overwrite the saved ids.
		/// </summary>
		private bool _refreshing;
		/// <summary>
		/// The row under a plain left press: moving far enough drags it, and releasing narrows the
		/// selection to it; null after a Ctrl+click.
		/// </summary>
		private MultiselectionTreeViewItem _pressedItem;
		private Point _pressedPoint;

		public RepositoryManagerTreeViewItem[] SelectedItems => AllItems().Where(x => x.IsSelected).ToArray();

		public RepositoryManagerUserControl()
		{
			InitializeComponent();

			var createDirectory = new CreateDirectoryCommand();
			var rename = new RenameRepositoryCollectionEntryCommand();
			var remove = new RemoveRepositoryCollectionEntriesCommand();
			_commands = new (string, KeyGesture, Action)[]
			{
				(createDirectory.Title, createDirectory.Shortcut, () => createDirectory.Execute(this, (SelectedItems.FirstOrDefault() as DirectoryItemViewModel)?.Category)),
				(rename.Title, rename.Shortcut, () => rename.Execute(SelectedItems.FirstOrDefault())),
				(remove.Title, remove.Shortcut, () => remove.Execute(this, SelectedItems)),
				("Remove Submodules", null, () =>
				{
					new RemoveSubmodulesFromRepositoryManagerCommand().Execute();
					// The settings changed underneath the tree, so it is rebuilt, keeping selected
					// the rows whose entries survive.
					Refresh(true);
				})
			};

			TreeView.ContextMenu = new ContextMenu();
			foreach (var command in _commands)
			{
				// The shortcut text is only displayed here; OnPreviewKeyDown is what makes the key
				// work.
				var menuItem = new MenuItem { Header = command.Title, InputGestureText = command.Shortcut?.GetDisplayStringForCulture(CultureInfo.CurrentCulture) };
				menuItem.Click += (sender, e) => command.Execute();
				TreeView.ContextMenu.Items.Add(menuItem);
			}

			Refresh(false);
		}

		/// <summary>
		/// Builds the tree again from the settings. Folders stay expanded or collapsed, and the
		/// selected rows stay selected when preserveSelection is set.
		/// </summary>
		public void Refresh(bool preserveSelection)
		{
			// Selection is remembered as settings entries, not view models, because the rebuild
			// replaces every view model.
			var selected = preserveSelection ? SelectedItems.Select(SettingsEntry).ToHashSet() : new HashSet<object>();

			_refreshing = true;
			_section = new RepositorySectionItemViewModel(null, "Repositories", this) { IsExpanded = true };
			AddChildren(_section, ForkSettings.RepositoryManagerSettings.RootId, ForkSettings.Default.RepositoryManager);
			_refreshing = false;

			foreach (var item in AllItems())
				item.IsSelected = selected.Contains(SettingsEntry(item));
			TreeView.ItemsSource = new[] { _section };
		}

		private void AddChildren(RepositoryManagerTreeViewItem parent, int parentId, ForkSettings.RepositoryManagerSettings settings)
		{
			// At each level folders come first, then repositories, each group sorted by name; a
			// folder's own children are added before its next sibling.
			foreach (var category in settings.Categories.Filter(x => x.ParentId == parentId).OrderBy(x => x.Name))
				AddChildren(new DirectoryItemViewModel(this, category, parent, _expandedCategoryIds.Contains(category.Id)), category.Id, settings);

			// The new row is not kept here; Descendants later finds it through its parent's
			// Children.
			foreach (var repository in settings.Repositories.Filter(x => x.ParentId == parentId).OrderBy(x => x.Name))
				new RepositoryItemViewModel(repository, parent);
		}

		/// <summary>
		/// The Category of a folder row or the Repository of a repository row; null for any other
		/// row.
		/// </summary>
		private static object SettingsEntry(RepositoryManagerTreeViewItem item)
			=> (item as DirectoryItemViewModel)?.Category ?? (object)(item as RepositoryItemViewModel)?.Repository;

		private IEnumerable<RepositoryManagerTreeViewItem> AllItems() => Descendants(_section).Cast<RepositoryManagerTreeViewItem>();

		/// <summary>
		/// Depth-first pre-order: each child comes right before its own descendants, and the item
		/// itself is left out, so AllItems never includes the root section.
		/// </summary>
		private static IEnumerable<MultiselectionTreeViewItem> Descendants(MultiselectionTreeViewItem item)
			=> item == null ? Enumerable.Empty<MultiselectionTreeViewItem>() : item.Children.SelectMany(x => Descendants(x).Prepend(x));

		private void Select(Func<RepositoryManagerTreeViewItem, bool> predicate)
		{
			foreach (var item in AllItems())
			{
				item.IsSelected = predicate(item);
				// Every ancestor of a selected row is expanded so the row becomes visible;
				// unselected rows leave expansion alone.
				for (var parent = item.Parent; item.IsSelected && parent != null; parent = parent.Parent)
					parent.IsExpanded = true;
			}
		}

		public void SelectDirectory(ForkSettings.RepositoryManagerSettings.Category category)
			=> Select(x => x is DirectoryItemViewModel directory && directory.Category == category);

		public void SelectFirstRepository()
		{
			var first = AllItems().OfType<RepositoryItemViewModel>().FirstOrDefault();
			Select(x => x == first);
		}

		public void OnDirectoryItemIsExpandedChanged()
		{
			if (!_refreshing)
				_expandedCategoryIds = AllItems().OfType<DirectoryItemViewModel>().Where(x => x.IsExpanded).Select(x => x.Category.Id).ToHashSet();
		}

		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Keys typed while renaming go to the text box instead of running shortcuts such as
			// remove.
			if (e.OriginalSource is TextBox)
				return;

			foreach (var command in _commands)
			{
				if (command.Shortcut != null && command.Shortcut.Matches(null, e))
				{
					command.Execute();
					e.Handled = true;
					return;
				}
			}
		}

		private static T FindAncestor<T>(object source) where T : DependencyObject
		{
			var current = source as DependencyObject;
			while (current != null && !(current is T))
				current = current is Visual ? VisualTreeHelper.GetParent(current) : LogicalTreeHelper.GetParent(current);
			return (T)current;
		}

		private static MultiselectionTreeViewItem ItemAt(object source) => FindAncestor<TreeViewItem>(source)?.DataContext as MultiselectionTreeViewItem;

		/// <summary>
		/// Selection follows the view models: a click selects a row, Ctrl+click adds or removes
		/// one, and a double click opens a repository.
		/// </summary>
		private void TreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			var item = ItemAt(e.OriginalSource);
			// Clicks on a row's expander or its edit box are left to those controls.
			if (item == null || !item.IsFocusable || FindAncestor<ToggleButton>(e.OriginalSource) != null || FindAncestor<TextBox>(e.OriginalSource) != null)
				return;

			var addToSelection = Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
			if (e.ChangedButton == MouseButton.Right)
			{
				// A right click on a selected row keeps the whole selection, so the context menu
				// acts on all of it.
				if (!item.IsSelected)
					Select(x => x == item);
				return;
			}

			if (e.ChangedButton != MouseButton.Left)
				return;

			if (addToSelection)
				item.IsSelected = !item.IsSelected;
			else if (!item.IsSelected)
				Select(x => x == item);

			// The second click of a double click has already gone through the selection steps
			// above before the repository opens, with its name as the tab title.
			if (e.ClickCount == 2 && item is RepositoryItemViewModel repository)
				MainWindow.Instance.TabManager.OpenRepository(repository.Path, repository.Name);

			// A Ctrl+click leaves nothing pressed, so it neither starts a drag nor narrows the
			// selection on release.
			_pressedItem = addToSelection ? null : item;
			_pressedPoint = e.GetPosition(TreeView);
			TreeView.Focus();
			// Marked handled so the TreeView's own selection does not compete with the view
			// models.
			e.Handled = true;
		}

		private void TreeView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (_pressedItem != null)
				Select(x => x == _pressedItem);
			_pressedItem = null;
		}

		private void TreeView_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			var offset = e.GetPosition(TreeView) - _pressedPoint;
			// A drag needs the left button still held and a move of at least the system drag
			// distance along either axis from the press point.
			if (_pressedItem == null || e.LeftButton != MouseButtonState.Pressed
			    || (Math.Abs(offset.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(offset.Y) < SystemParameters.MinimumVerticalDragDistance))
				return;

			var draggedItem = _pressedItem;
			// Cleared first so the button-up that ends the drag leaves the dragged selection as it
			// is.
			_pressedItem = null;
			draggedItem.StartDrag(TreeView, SelectedItems);
		}

		private void TreeView_DragOver(object sender, DragEventArgs e)
		{
			// The row under the pointer decides the effect; outside any row nothing may be
			// dropped.
			e.Effects = ItemAt(e.OriginalSource)?.GetDropEffect(e, -1) ?? DragDropEffects.None;
			e.Handled = true;
		}

		private void TreeView_Drop(object sender, DragEventArgs e)
		{
			var target = ItemAt(e.OriginalSource);
			if (target != null && target.GetDropEffect(e, -1) != DragDropEffects.None)
				target.Drop(e, -1);
		}

		private void EditTextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var textBox = (TextBox)sender;
			// Focusing waits until the visibility change is done; selecting all text then lets
			// typing replace the whole name.
			if (textBox.IsVisible)
				Dispatcher.Async(() =>
				{
					textBox.Focus();
					textBox.SelectAll();
				});
		}

		private void EditTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			var textBox = (TextBox)sender;
			if (e.Key == Key.Escape)
				textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
			else if (e.Key != Key.Enter)
				return;

			EndEdit(textBox);
			e.Handled = true;
		}

		private void EditTextBox_LostFocus(object sender, RoutedEventArgs e) => EndEdit((TextBox)sender);

		/// <summary>
		/// The edited name goes to the row's Name, which saves it.
		/// </summary>
		private static void EndEdit(TextBox textBox)
		{
			// Enter and a later loss of focus can both reach here; the edit-mode check lets only
			// the first one save.
			if (!(textBox.DataContext is RepositoryManagerTreeViewItem item) || !item.IsInEditMode)
				return;

			textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
			item.IsInEditMode = false;
		}
	}
}
