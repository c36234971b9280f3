/*
 * Lets the user pick a local branch and a folder, creates a git worktree there and opens it as a
 * repository tab. On construction it loads the local branches and disables any branch that is
 * already the HEAD of an existing worktree. It then selects the first enabled branch and proposes
 * a path next to the repository folder. Changing the branch or the path recomputes the suggested
 * path and whether Create is allowed. Submitting runs the add and open commands on the
 * repository's job queue and returns to the UI dispatcher to open the tab or close with an error.
 */
using Fork.Git;
using Fork.Git.Commands;
using Fork.Jobs;
using Fork.UI.UserControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
namespace Fork.UI.Dialogs
{
    public partial class AddWorktreeWindow : ForkDialogWindow
    {
        private readonly RepositoryUserControl _repositoryUserControl;
        private readonly GitModule _gitModule;
        /// <summary>
        /// Worktree list taken once at construction; it drives both the disabled branches in
        /// Refresh and the duplicate check in IsSubmitAllowed.
        /// </summary>
        private readonly Worktree[] _worktrees;
        /// <summary>
        /// Set while Refresh fills the combo box so the selection handler does not rewrite the path
        /// mid-refresh.
        /// </summary>
        private bool _refreshInProgress;

        public AddWorktreeWindow(RepositoryUserControl repositoryUserControl) : base(true)
        {
            _repositoryUserControl = repositoryUserControl;
            _gitModule = repositoryUserControl.GitModule;
            _worktrees = repositoryUserControl.RepositoryData.Worktrees.Items;

            InitializeComponent();

            DialogTitle = "Add Worktree";
            DialogDescription = "Checkout branch in separate worktree";
            SubmitButtonTitle = "Create";

            // Must run before RefreshPath, which does nothing until a branch is selected.
            Refresh();

            // Proposes a sibling of the repository folder, e.g. a repository at C:\src\app gives
            // the base folder C:\src.
            RefreshPath(Path.GetDirectoryName(_gitModule.Path));

            UpdateSubmitButton();
        }

        protected override bool IsSubmitAllowed
        {
            get
            {
                // Create is allowed only for a selected branch that is not active, is not already
                // some worktree's HEAD, and has a non-blank path.
                if (!(BranchesComboBox.SelectedItem is BranchItem branchItem))
                {
                    return false;
                }

                if (branchItem.Branch.IsActive)
                {
                    return false;
                }

                if (string.IsNullOrWhiteSpace(PathTextBox.Text.Trim()))
                {
                    return false;
                }

                if (_worktrees.AnyItem(x => x.HeadString == branchItem.Branch.FullReference))
                {
                    return false;
                }

                return true;
            }
        }

        protected override void OnSubmit()
        {
            if (!(BranchesComboBox.SelectedItem is BranchItem branchItem))
            {
                return;
            }

            // Module and normalized path are read before queuing, so the job uses the values from
            // submit time and touches the UI only through Dispatcher.Async.
            var gitModule = _gitModule;
            var worktreePath = PathHelper.NormalizeUnix(PathTextBox.Text.Trim());

            // Inputs are locked so the branch and path cannot change while the job runs.
            DisableEditableControls();
            SetStatus(ForkDialogStatus.InProgress, "Adding worktree...");

            _repositoryUserControl.JobQueue.Add("Add worktree", monitor =>
            {
                var addWorktreeResult = new AddWorktreeGitCommand().Execute(gitModule, worktreePath, branchItem.Name, monitor);

                if (!addWorktreeResult.Succeeded)
                {
                    Dispatcher.Async(() => Close(addWorktreeResult));
                    return;
                }

                // Opening the new folder as a repository confirms it is usable before a tab is
                // added; a failure closes the dialog with that error.
                var openWorktreeResult = new OpenGitRepositoryGitCommand().Execute(worktreePath);

                if (!openWorktreeResult.Succeeded)
                {
                    Dispatcher.Async(() => Close(openWorktreeResult.ToGitCommandResult()));
                    return;
                }

                Dispatcher.Async(() =>
                {
                    MainWindow.Instance.TabManager.OpenRepository(worktreePath, null);
                    Close(addWorktreeResult);
                });
            }, JobFlags.Default, true);
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            // Picker starts in the parent of the typed path, or in the repository's parent folder
            // when the box is empty.
            var initDir = !string.IsNullOrEmpty(PathTextBox.Text.Trim()) ? Path.GetDirectoryName(PathTextBox.Text.Trim()) : Path.GetDirectoryName(_gitModule.Path);

            if (OpenDialog.SelectDirectory(this, "Select location", initDir, out var path))
            {
                RefreshPath(path);

                UpdateSubmitButton();
            }
        }

        private void PathTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            UpdateSubmitButton();
        }

        private void BranchesComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_refreshInProgress)
            {
                return;
            }

            // Keeps the chosen folder but renames the last segment for the new branch, e.g.
            // C:\src\app-main with branch feature/x becomes C:\src\app-feature-x.
            var initDir = !string.IsNullOrEmpty(PathTextBox.Text.Trim()) ? Path.GetDirectoryName(PathTextBox.Text.Trim()) : Path.GetDirectoryName(_gitModule.Path);

            RefreshPath(initDir);

            UpdateSubmitButton();
        }

        private void Refresh()
        {
            _refreshInProgress = true;

            var getReferencesResult = new GetReferencesGitCommand().Execute(_gitModule, SubDomain.LocalBranches);

            if (!getReferencesResult.Succeeded)
            {
                Close(getReferencesResult.ToGitCommandResult());
                return;
            }

            // Keeps only the entries that are local branches.
            LocalBranch[] branches = getReferencesResult.Result.CompactMap(x => x as LocalBranch);

            var branchItems = new List<BranchItem>(branches.Length);

            for (int i = 0; i < branches.Length; i++)
            {
                var branch = branches[i];
                var branchTitle = branch.Name;
                var isEnabled = true;
                // A branch that is any worktree's HEAD gets that worktree's name in its title and
                // is disabled.
                foreach (var worktreeItem in _worktrees)
                {
                    if (worktreeItem.HeadString == branch.FullReference)
                    {
                        branchTitle = $"{branch.Name} ← {worktreeItem.FriendlyName}";
                        isEnabled = false;
                    }
                }

                branchItems.Add(new BranchItem(branch, branchTitle, isEnabled));
            }

            BranchesComboBox.ItemsSource = branchItems.ToArray();
            // Selects the first branch that is not yet checked out in a worktree.
            BranchesComboBox.SelectedItem = branchItems.FirstItem(x => x.IsEnabled);

            _refreshInProgress = false;
        }

        private void RefreshPath(string path)
        {
            if (!(BranchesComboBox.SelectedItem is BranchItem branch))
            {
                return;
            }

            // Slashes become dashes so the branch name forms a single folder name, e.g. app plus
            // feature/x gives app-feature-x.
            var branchName = branch.Name.Replace('/', '-');
            var repoName = _gitModule.RepositoryName + "-" + branchName;

            PathTextBox.Text = Path.Combine(path, repoName);
        }

        /// <summary>
        /// Combo box item that pairs a branch with its display title and whether it may be chosen.
        /// </summary>
        public class BranchItem : INotifyPropertyChanged
        {
            public LocalBranch Branch { get; }

            public string Title { get; }

            public bool IsEnabled { get; }

            public string Name => Branch.Name;

            public BranchItem(LocalBranch branch, string title, bool isEnabled)
            {
                Branch = branch;
                Title = title;
                IsEnabled = isEnabled;
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
