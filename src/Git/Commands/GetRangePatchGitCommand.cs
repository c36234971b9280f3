using Fork.Git.Interaction;

namespace Fork.Git.Commands
{
    public class GetRangePatchGitCommand
    {
        /// <summary>
        /// The patch of what to has that from has not, since the two parted (from...to).
        /// </summary>
        public GitCommandResult<string> Execute(GitModule gitModule, Reference from, Reference to)
        {
            var result = new GitRequest(gitModule).Command("diff", $"{from.Sha}...{to.Sha}").Execute();
            return result.Success ? GitCommandResult<string>.Success(result.Stdout) : GitCommandResult<string>.Failure(result.ToGitCommandError());
        }
    }
}
