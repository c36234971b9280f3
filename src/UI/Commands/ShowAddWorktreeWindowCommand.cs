using System.Windows.Input;
using Fork.UI.Dialogs;
using Fork.UI.UserControls;
using Fork.Git;

namespace Fork.UI.Commands
{
    /// <summary>
    /// Implements the show add worktree window command.
    /// </summary>
    public class ShowAddWorktreeWindowCommand : IUICommand, IForkCommand
    {
        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title => "Add Worktree...";

        /// <summary>
        /// Gets the shortcut.
        /// </summary>
        public KeyGesture Shortcut => null;

        /// <summary>
        /// Gets the secondary shortcut.
        /// </summary>
        public KeyGesture SecondaryShortcut => null;


        /// <summary>
        /// Executes the current command.
        /// </summary>
        /// <param name="repositoryUserControl">The repository user control.</param>
        public void Execute(RepositoryUserControl repositoryUserControl)
        {
            // Without loaded repository data or a git module there is nothing to add a worktree
            // to, so the command does nothing.
            if (repositoryUserControl.RepositoryData == null || repositoryUserControl.GitModule == null)
            {
                return;
            }

            var addWorktreeWindow = new AddWorktreeWindow(repositoryUserControl);
            // Cancelling the dialog skips both the refresh and the error display.
            if (addWorktreeWindow.ShowDialog() == true)
            {
                // The refresh runs whenever the dialog was confirmed, before the result is
                // checked, so the view is reloaded on failure too.
                repositoryUserControl.InvalidateAndRefresh(SubDomain.Worktrees | SubDomain.State | SubDomain.ChangedFiles | SubDomain.UntrackedChangedFiles, null, RepositoryViewMode.RevisionViewMode);

                //if the git command failed show the error window
                if (!addWorktreeWindow.GitResult.Succeeded)
                {
                    // The error window is modal and opens only after the refresh has been
                    // requested.
                    var errorWindow = new ErrorWindow(repositoryUserControl, addWorktreeWindow.GitResult.Error);
                    errorWindow.ShowDialog();
                }
            }

        }

    }
}
