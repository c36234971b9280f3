using System;
using System.Windows;
using System.Windows.Controls;
using Fork.Git;
using Fork.Git.Commands;
using Fork.Git.Commands.LeanBranching;
using Fork.Jobs;
using Fork.UI.Commands;
using Fork.UI.Dialogs;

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
			AddButton("AI Code Review...", ShowCodeReview);

			InvalidateAndRefresh(SubDomain.LocalBranches | SubDomain.RemoteBranches | SubDomain.Worktrees, null, RepositoryViewMode.RevisionViewMode);
		}

		private void AddButton(string title, Action action)
		{
			var button = new Button { Content = title, Padding = new Thickness(8, 2, 8, 2), Margin = new Thickness(0, 0, 8, 0) };
			button.Click += (sender, e) => action();
			_toolbar.Children.Add(button);
		}

		/// <summary>
		/// Opens a window with the AI's review of what is checked out against the upstream of
		/// the local main branch.
		/// </summary>
		private void ShowCodeReview()
		{
			var references = RepositoryData?.References;
			if (references == null)
				return;

			var head = new GetNamedHeadGitCommand().Execute(GitModule, references, "HEAD");
			if (!head.Succeeded)
			{
				new ErrorWindow(this, head.Error).ShowDialog();
				return;
			}

			if (LeanBranching.Upstream(references, LeanBranching.LocalMain(references, GitModule)) == null)
			{
				new MessageBoxWindow("Cannot review the changes", "The main branch tracks no remote branch to compare with.", "OK", null, false).ShowDialog();
				return;
			}

			var review = new AiResultUserControl(this, head.Result);
			var window = new Window { Title = "AI Code Review", Content = review, Owner = Window.GetWindow(this), Width = 400, Height = 200 };
			review.HeightChanged += (sender, e) => window.SizeToContent = SizeToContent.WidthAndHeight;
			window.Show();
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
				// Local and remote branches load together, since local ones name their upstreams.
				var branches = SubDomain.LocalBranches | SubDomain.RemoteBranches;
				var references = (subDomains & branches) != 0 ? new GetReferencesGitCommand().Execute(gitModule, branches) : null;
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
