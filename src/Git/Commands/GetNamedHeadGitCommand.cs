/*
 * Resolves a head name to a reference by running git rev-parse on it, parsing the trimmed output
 * as a Sha and looking that Sha up among the given references.
 */
using System;
using Fork.Git.Interaction;

namespace Fork.Git.Commands
{
    /// <summary>
    /// Implements the get named head git command.
    /// </summary>
    internal class GetNamedHeadGitCommand
    {
        public GitCommandResult<Reference> Execute(GitModule gitModule, Reference[] references, string headName)
        {
            var request = new GitRequest(gitModule);

            request = request.Command("rev-parse", headName);

            var result = request.Execute();
            if (!result.Success)
            {
                return GitCommandResult<Reference>.Failure(result.ToGitCommandError());
            }

            // Output that is not a parsable Sha is reported as not found, not as a git error.
            if (!Sha.TryParse(result.Stdout.Trim(), out Sha namedHeadSha))
            {
                return GitCommandResult<Reference>.Failure(new GitCommandError.NotFound($"Cannot found {headName}"));
            }

            // Matching is by Sha only, so the first reference on that commit wins.
            var reference = references.FirstItem(x => x.Sha == namedHeadSha);
            if (reference != null)
            {
                return GitCommandResult<Reference>.Success(reference);
            }

            return GitCommandResult<Reference>.Success(new Reference(namedHeadSha, "", namedHeadSha.ToAbbreviatedString(), DateTime.Now));
        }
    }
}
