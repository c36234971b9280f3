using System.Linq;
using System.Windows.Controls;
using Fork.Git.Commands;
using Fork.UI.Dialogs;
using Fork.UI.UserControls;

namespace Fork.UI
{
	public class TabManager
	{
		private readonly TabControl _tabControl;

		public TabManager(TabControl tabControl)
		{
			_tabControl = tabControl;
			NotificationCenter.Current.RepositoryNameChanged += (sender, e) =>
			{
				var tab = FindTab(e.Value.Path);
				if (tab != null)
					tab.Header = e.Value.Name;
			};
		}

		private TabItem FindTab(string path) => _tabControl.Items.OfType<TabItem>().FirstItem(x => ((RepositoryUserControl)x.Content).GitModule.Path == path);

		/// <summary>
		/// Shows the repository at path in its tab, opening one if needed. The tab is headed by
		/// title, or by the repository's folder name when title is null.
		/// </summary>
		public void OpenRepository(string path, string title)
		{
			var openResult = new OpenGitRepositoryGitCommand().Execute(path);
			if (!openResult.Succeeded)
			{
				new MessageBoxWindow("Cannot open repository", openResult.Error.FriendlyDescription, "OK", null, false).ShowDialog();
				return;
			}

			var gitModule = openResult.Result;
			var tab = FindTab(gitModule.Path);
			if (tab == null)
			{
				tab = new TabItem { Header = title ?? gitModule.RepositoryName, Content = new RepositoryUserControl(gitModule) };
				_tabControl.Items.Add(tab);
			}

			_tabControl.SelectedItem = tab;
		}
	}
}
