/*
 * Shows an AI code review of the changes between a reference and the upstream of the local main
 * branch. The constructor sets the title and calls Refresh. Refresh shows a busy state and queues
 * a background job. The job gets a range patch, sends it to an AI service, and then switches to
 * the UI thread to show either an error text or the review. After a successful review, the control
 * resizes and raises HeightChanged.
 */
using System;
using System.Windows.Controls;
using Fork.Accounts;
using Fork.Accounts.AiServices;
using Fork.Git;
using Fork.Git.Commands;
using Fork.Git.Commands.LeanBranching;
using Fork.Jobs;
using Fork.UI.Extensions;
using Fork.Utils.Http;

namespace Fork.UI.UserControls
{
	public partial class AiResultUserControl : UserControl
	{
		/// <summary>
		/// Raised only from RefreshHeight, and only after a successful review; the value is always
		/// FullHeight.
		/// </summary>
		public event EventHandler<EventArgs<double>> HeightChanged;

		const int FullHeight = 600;
		const int FullWidth = 800;

		readonly RepositoryUserControl _repositoryUserControl;
		readonly Reference _reference;

		/// <summary>
		/// The main branch and its upstream are computed again in Refresh, so the title and the
		/// diff each get their own lookup.
		/// </summary>
		public AiResultUserControl(RepositoryUserControl repositoryUserControl, Reference reference)
		{
			_repositoryUserControl = repositoryUserControl;
			_reference = reference;

			InitializeComponent();
			
			var localMain = LeanBranching.LocalMain(_repositoryUserControl.RepositoryData.References, _repositoryUserControl.GitModule);
			var remoteMain = LeanBranching.Upstream(_repositoryUserControl.RepositoryData.References, localMain);

			TitleTextBlock.Text = $"Code review for {reference.Name}...{remoteMain.Name}";

			Refresh();
		}

		/// <summary>
		/// Resets the panel to its busy state first, so an earlier error or result is hidden while
		/// the job runs.
		/// </summary>
		void Refresh()
		{
			FallbackMessageTextBlock.Collapse();
			OutputTextBlockScrollViewer.Collapse();
			BusyIndicator.Show();

			var gitModule = _repositoryUserControl.GitModule;
			var localMain = LeanBranching.LocalMain(_repositoryUserControl.RepositoryData.References, gitModule);
			var remoteMain = LeanBranching.Upstream(_repositoryUserControl.RepositoryData.References, localMain);
			// These locals are what the job lambda captures.
			var reference = _reference;

			_repositoryUserControl.JobQueue.Add("AI Code Review", monitor =>
				{
					const string apiBaseUrl = "https://api.openai.com";

					var patchResult = new GetRangePatchGitCommand().Execute(gitModule, remoteMain, reference);

					// On failure the job ends here, so no connection is built and no review is
					// requested.
					if (!patchResult.Succeeded)
					{
						Dispatcher.Async(() =>
						{
							BusyIndicator.Collapse();
							OutputTextBlockScrollViewer.Collapse();
							FallbackMessageTextBlock.Show();
							FallbackMessageTextBlock.Text = $"Cannot get diff: '{remoteMain.Name}...{reference.Name}':" + patchResult.Error.FriendlyDescription;
						});
						return;
					}

					var authentication = new PrivateAccessTokenAuthentication(apiBaseUrl, "generic", null);
					var connection = new Connection(apiBaseUrl, authentication);
					var service = new OpenAiService(connection);

					// Blocks the job thread and receives the job's monitor.
					var codeReviewResult = service.CodeReview(patchResult.Result, monitor);

					Dispatcher.Async(() =>
						{
							if (!codeReviewResult.Succeeded)
							{
								BusyIndicator.Collapse();
								OutputTextBlockScrollViewer.Collapse();
								FallbackMessageTextBlock.Show();
								FallbackMessageTextBlock.Text = "Error: " + codeReviewResult.Error.FriendlyMessage;
							}
							else
							{
								BusyIndicator.Collapse();
								FallbackMessageTextBlock.Collapse();
								OutputTextBlockScrollViewer.Show();
								OutputTextBlock.Text = codeReviewResult.Result.Message;
								RefreshHeight();
							}
						}
					);
				}, JobFlags.Default, true
			);

		}

		/// <summary>
		/// Always applies the fixed 800 by 600 size rather than measuring the text.
		/// </summary>
		void RefreshHeight()
		{
			Height = FullHeight;
			Width = FullWidth;
			if (HeightChanged != null)
				HeightChanged(this, new EventArgs<double>(FullHeight));
		}
	}
}
