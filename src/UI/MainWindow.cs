/*
 * Builds the main window: a repository tree docked at the left beside a tab control that a
 * TabManager fills. The window publishes itself through Instance so other code can reach its
 * TabManager.
 */
using System.Windows;
using System.Windows.Controls;
using Fork.UI.UserControls;

namespace Fork.UI
{
	public class MainWindow : Window
	{
		public static MainWindow Instance { get; private set; }

		public TabManager TabManager { get; }

		public MainWindow()
		{
			Instance = this;
			Title = "Fork";
			Width = 1200;
			Height = 800;

			var tabControl = new TabControl();
			TabManager = new TabManager(tabControl);
			var repositoryManager = new RepositoryManagerUserControl { Width = 260 };
			DockPanel.SetDock(repositoryManager, Dock.Left);
			// The tab control is added last, so the DockPanel's last-child fill gives it all the
			// space the tree leaves.
			Content = new DockPanel { Children = { repositoryManager, tabControl } };
		}
	}
}
