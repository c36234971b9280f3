/*
 * Turns a folder into a GitModule by running git rev-parse in that folder, which reports the
 * working tree's root and any superproject.
 */
using System.IO;
using Fork.Git.Interaction;

namespace Fork.Git.Commands
{
    public class OpenGitRepositoryGitCommand
    {
        /// <summary>
        /// Opens the repository that holds path; a submodule is told by the superproject git
        /// names for it.
        /// </summary>
        public GitCommandResult<GitModule> Execute(string path)
        {
            if (!Directory.Exists(path))
                return GitCommandResult<GitModule>.Failure(new GitCommandError.NotFound($"Cannot find folder {path}"));

            var result = new GitRequest(path).Command("rev-parse", "--show-toplevel", "--show-superproject-working-tree").Execute();
            if (!result.Success)
                return GitCommandResult<GitModule>.Failure(result.ToGitCommandError());

            var lines = result.Stdout.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
            // --show-superproject-working-tree prints a second line only inside a submodule, so
            // more than one line means Submodule. The first line is the root.
            var type = lines.Length > 1 ? ModuleType.Submodule : ModuleType.Repository;
            return GitCommandResult<GitModule>.Success(new GitModule(lines[0], type));
        }
    }
}
