using System;
using System.Windows;
using System.Windows.Controls;
using Fork.Git;
using Fork.Git.Commands;
using Fork.Jobs;
using Fork.UI.Commands;

namespace Fork.UI.UserControls
{
	public enum RepositoryViewMode
	{
		RevisionViewMode
	}

	/// <summary>
	/// The content of a repository's tab: the commands offered for the repository.
	/// </summary>
	public class RepositoryUserControl : UserControl
	{
		private readonly StackPanel _toolbar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(8), VerticalAlignment = VerticalAlignment.Top };

		public GitModule GitModule { get; }
		public RepositoryData RepositoryData { get; private set; }
		public JobQueue JobQueue { get; } = new JobQueue();

		public RepositoryUserControl(GitModule gitModule)
		{
			GitModule = gitModule;
			Content = _toolbar;

			var addWorktreeCommand = new ShowAddWorktreeWindowCommand();
			AddButton(addWorktreeCommand.Title, () => addWorktreeCommand.Execute(this));

			InvalidateAndRefresh(SubDomain.LocalBranches | SubDomain.Worktrees, null, RepositoryViewMode.RevisionViewMode);
		}

		private void AddButton(string title, Action action)
		{
			var button = new Button { Content = title, Padding = new Thickness(8, 2, 8, 2), Margin = new Thickness(0, 0, 8, 0) };
			button.Click += (sender, e) => action();
			_toolbar.Children.Add(button);
		}

		/// <summary>
		/// Loads again, off the UI thread, what the given sub-domains name and then runs
		/// completed. The tab has one view, which the revision view mode names.
		/// </summary>
		public void InvalidateAndRefresh(SubDomain subDomains, Action completed, RepositoryViewMode viewMode)
		{
			var gitModule = GitModule;
			JobQueue.Add("Refresh", monitor =>
			{
				var references = subDomains.HasFlag(SubDomain.LocalBranches) ? new GetReferencesGitCommand().Execute(gitModule, SubDomain.LocalBranches) : null;
				var worktrees = subDomains.HasFlag(SubDomain.Worktrees) ? new GetWorktreesGitCommand().Execute(gitModule) : null;

				Dispatcher.Async(() =>
				{
					// What was not reloaded, or failed to load, stays as it was.
					RepositoryData = new RepositoryData(
						references?.Succeeded == true ? references.Result : RepositoryData?.References ?? Array.Empty<Reference>(),
						worktrees?.Succeeded == true ? worktrees.Result : RepositoryData?.Worktrees.Items ?? Array.Empty<Worktree>());
					completed?.Invoke();
				});
			}, JobFlags.Default, true);
		}
	}
}
