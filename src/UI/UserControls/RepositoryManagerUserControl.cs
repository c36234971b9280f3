/*
 * Tree view models for the repository manager: section headers, repository leaves and category
 * nodes. Dropping file paths or dragged tree items on a section or a directory changes the
 * repository manager settings, then calls Refresh on the owning control. Renames are written to
 * settings directly. Expansion changes on directories are reported back to the control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Fork.Git;
using Fork.Git.Commands;
using Fork.Settings;
using Fork.Settings.Screen;
using Fork.UI.Commands;
using Fork.UI.Commands.RepositoryManager;
using Fork.UI.Controls;
using Fork.UI.Dialogs;

namespace Fork.UI.UserControls
{
	/// <summary>
	/// A header row that cannot take focus and holds only a title.
	/// </summary>
	public class SectionItemViewModel : RepositoryManagerTreeViewItem
	{
		public override bool IsFocusable => false;

		public SectionItemViewModel(RepositoryManagerTreeViewItem parent, string title)
			: base(parent)
		{
			Title = title;
		}
	}

	public class RepositorySectionItemViewModel : SectionItemViewModel
	{
		public RepositoryManagerUserControl RepositoryManager { get; }

		public RepositorySectionItemViewModel(RepositoryManagerTreeViewItem parent, string title, RepositoryManagerUserControl repositoryManager)
			: base(parent, title)
		{
			RepositoryManager = repositoryManager;
		}

		/// <summary>
		/// Accepts file drops and dragged tree items as a move at any index and refuses any other
		/// data.
		/// </summary>
		public override DragDropEffects GetDropEffect(DragEventArgs e, int index)
		{
			if (e.Data.GetData(DataFormats.FileDrop) is string[])
				return DragDropEffects.Move;

			if (e.Data.GetData(DragItemsFormat) is MultiselectionTreeViewItem[])
				return DragDropEffects.Move;

			return DragDropEffects.None;
		}

		public override void Drop(DragEventArgs e, int index)
		{
			// Each dropped path goes to RescanUserRepositoriesCommand unfiltered. The directory
			// drop instead opens each path as a repository first.
			if (e.Data.GetData(DataFormats.FileDrop) is string[] droppedPaths)
			{
				foreach (string path in droppedPaths)
					new RescanUserRepositoriesCommand().Execute(path, false);

				if (!IsExpanded)
					IsExpanded = true;

				RepositoryManager.Refresh(true);
				return;
			}

			// Dragged directories and repositories are moved to the root category. Any other item
			// type throws.
			if (e.Data.GetData(DragItemsFormat) is MultiselectionTreeViewItem[] dragItems)
			{
				foreach (var item in dragItems)
				{
					switch (item)
					{
						case DirectoryItemViewModel directory:
							ForkSettings.Default.RepositoryManager.MoveCategory(directory.Category, _rootCategoryId);
							if (!IsExpanded)
								IsExpanded = true;

							break;

						case RepositoryItemViewModel repository:
							ForkSettings.Default.RepositoryManager.MoveRepository(repository.Repository, _rootCategoryId);
							if (!IsExpanded)
								IsExpanded = true;

							break;

						default:
							throw new InvalidOperationException();
					}
				}

				RepositoryManager.Refresh(true);
			}
		}

		/// <summary>
		/// The root category id is read once, when the type is initialised.
		/// </summary>
		private static readonly int _rootCategoryId = ForkSettings.RepositoryManagerSettings.RootId;
	}

	public class RepositoryItemViewModel : RepositoryManagerTreeViewItem
	{
		/// <summary>
		/// The getter reads the stored repository name, so the setter does nothing when the name is
		/// unchanged. Otherwise it updates the shown title, ends edit mode, stores the new name and
		/// raises RepositoryNameChanged.
		/// </summary>
		public string Name
		{
			get => Repository.Name;
			set
			{
				if (Name == value) return;
				Title = value;
				IsInEditMode = false;

				ForkSettings.Default.RepositoryManager.RenameRepository(Repository, value);
				NotificationCenter.Current.RaiseRepositoryNameChanged(this, Repository);
			}
		}

		public string Path => Repository.Path;
		public ForkSettings.RepositoryManagerSettings.Repository Repository { get; }
		[Null]
		public SolidColorBrush RepositoryColor => RepositoryColorsUserControl.GetBrush(Repository.Color);

		public ImageSource RepositoryIcon
		{
			get => _repositoryIcon;
			set
			{
				// PropertyChanged is raised only when the icon actually changes.
				if (_repositoryIcon == value) return;
				_repositoryIcon = value;
				RaisePropertyChanged(nameof(RepositoryIcon));
			}
		}

		public RepositoryItemViewModel(ForkSettings.RepositoryManagerSettings.Repository repository, RepositoryManagerTreeViewItem parent)
			: base(parent)
		{
			Repository = repository;
			Title = repository.Name;
			RepositoryIcon = Theme.RepositoryIcon;
		}

		/// <summary>
		/// Packs all selected nodes into the drag data and allows any effect. The drop targets
		/// report Move.
		/// </summary>
		public override void StartDrag(DependencyObject dragSource, MultiselectionTreeViewItem[] nodes)
		{
			DragDrop.DoDragDrop(dragSource, GetDataObject(nodes), DragDropEffects.All);
		}

		private ImageSource _repositoryIcon;
	}

	public class DirectoryItemViewModel : RepositoryManagerTreeViewItem
	{
		/// <summary>
		/// Works like the repository rename, except that it refreshes the whole manager instead of
		/// raising a notification.
		/// </summary>
		public string Name
		{
			get => Category.Name;
			set
			{
				if (Name == value) return;
				Title = value;
				IsInEditMode = false;

				ForkSettings.Default.RepositoryManager.RenameCategory(Category, value);
				RepositoryManager.Refresh(true);
			}
		}

		public ForkSettings.RepositoryManagerSettings.Category Category { get; }
		public RepositoryManagerUserControl RepositoryManager { get; }

		/// <summary>
		/// expandAll sets whether the node starts expanded.
		/// </summary>
		public DirectoryItemViewModel(RepositoryManagerUserControl repositoryManager, ForkSettings.RepositoryManagerSettings.Category directoryEntry, RepositoryManagerTreeViewItem parent, bool expandAll)
			: base(parent)
		{
			RepositoryManager = repositoryManager;
			Category = directoryEntry;
			Title = directoryEntry.Name;
			IsExpanded = expandAll;
		}

		public override void StartDrag(DependencyObject dragSource, MultiselectionTreeViewItem[] nodes)
		{
			DragDrop.DoDragDrop(dragSource, GetDataObject(nodes), DragDropEffects.All);
		}

		/// <summary>
		/// Refuses file drops and dragged items only in the cases checked below.
		/// </summary>
		public override DragDropEffects GetDropEffect(DragEventArgs e, int index)
		{
			if (e.Data.GetData(DataFormats.FileDrop) is string[])
				return DragDropEffects.Move;

			if (e.Data.GetData(DragItemsFormat) is MultiselectionTreeViewItem[] itemsToMove)
			{
				// Walks the ancestors from Parent up to the top. The drop is refused if any
				// dragged item is this directory or one of its ancestors. Example: dragging A onto
				// A/B finds A among B's ancestors, so the effect is None.
				for (var current = Parent; current != null; current = current.Parent)
				{
					foreach (object item in itemsToMove)
					{
						if (item == this) return DragDropEffects.None;
						if (item == current) return DragDropEffects.None;
					}
				}

				return DragDropEffects.Move;
			}

			return DragDropEffects.None;
		}

		public override void Drop(DragEventArgs e, int index)
		{
			// Each path is opened as a git repository, and paths that fail are skipped. The opened
			// repository's own Path is stored. The result is added under this category and saved
			// at once.
			if (e.Data.GetData(DataFormats.FileDrop) is string[] droppedPaths)
			{
				List<string> pathsToInsert = new List<string>(droppedPaths.Length);
				foreach (string path in droppedPaths)
				{
					var repositoryCommandResult = new OpenGitRepositoryGitCommand().Execute(path);
					if (repositoryCommandResult.Succeeded)
						pathsToInsert.Add(repositoryCommandResult.Result.Path);
				}

				ForkSettings.Default.RepositoryManager.AddRepositories(pathsToInsert.ToArray(), Category);
				ForkSettings.Default.Save();

				if (!IsExpanded)
					IsExpanded = true;

				RepositoryManager.Refresh(true);
				return;
			}

			// Dragged directories and repositories are moved under this category's id. Any other
			// item type throws.
			if (e.Data.GetData(DragItemsFormat) is MultiselectionTreeViewItem[] dragItems)
			{
				foreach (var item in dragItems)
				{
					switch (item)
					{
						case DirectoryItemViewModel directory:
							ForkSettings.Default.RepositoryManager.MoveCategory(directory.Category, Category.Id);

							if (!IsExpanded)
								IsExpanded = true;

							break;

						case RepositoryItemViewModel repository:
							ForkSettings.Default.RepositoryManager.MoveRepository(repository.Repository, Category.Id);

							if (!IsExpanded)
								IsExpanded = true;

							break;

						default:
							throw new InvalidOperationException();
					}
				}

				RepositoryManager.Refresh(true);
			}
		}

		/// <summary>
		/// Expanding and collapsing run the base handler first, then notify the control.
		/// </summary>
		protected override void OnExpanding()
		{
			base.OnExpanding();
			RepositoryManager.OnDirectoryItemIsExpandedChanged();
		}

		protected override void OnCollapsing()
		{
			base.OnCollapsing();
			RepositoryManager.OnDirectoryItemIsExpandedChanged();
		}
	}
}
