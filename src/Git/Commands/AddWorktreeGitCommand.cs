using Fork.Git.Interaction;
using Fork.Jobs;

namespace Fork.Git.Commands
{
    public class AddWorktreeGitCommand
    {
        /// <summary>
        /// Checks out the existing branch in a new worktree at path.
        /// </summary>
        public GitCommandResult Execute(GitModule gitModule, string path, string branchName, JobMonitor monitor)
        {
            var result = new GitRequest(gitModule).Command("worktree", "add", path, branchName).Execute();
            return result.Success ? GitCommandResult.Success() : GitCommandResult.Failure(result.ToGitCommandError());
        }
    }
}
