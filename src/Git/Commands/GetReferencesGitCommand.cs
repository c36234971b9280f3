/*
 * Lists local and remote branches by running git for-each-ref over the ref prefixes that the
 * requested SubDomain flags select. It then parses each output line into a LocalBranch or a plain
 * Reference. When neither branch flag is set, no git process starts and an empty array is
 * returned.
 */
using System;
using System.Collections.Generic;
using Fork.Git.Interaction;

namespace Fork.Git.Commands
{
    public class GetReferencesGitCommand
    {
        const string LocalBranchesPrefix = "refs/heads/";
        const string RemoteBranchesPrefix = "refs/remotes/";

        public GitCommandResult<Reference[]> Execute(GitModule gitModule, SubDomain subDomain)
        {
            var patterns = new List<string>();
            if (subDomain.HasFlag(SubDomain.LocalBranches))
                patterns.Add(LocalBranchesPrefix);
            if (subDomain.HasFlag(SubDomain.RemoteBranches))
                patterns.Add(RemoteBranchesPrefix);

            if (patterns.Count == 0)
                return GitCommandResult<Reference[]>.Success(Array.Empty<Reference>());

            // Fields are tab-separated: object id, full ref name, "*" when the ref is the
            // checked-out HEAD, committer date in Unix seconds, and the upstream's full ref, which
            // is empty when there is none.
            var request = new GitRequest(gitModule).Command("for-each-ref", "--format=%(objectname)%09%(refname)%09%(HEAD)%09%(committerdate:unix)%09%(upstream)");
            var result = request.Command(patterns.ToArray()).Execute();
            if (!result.Success)
                return GitCommandResult<Reference[]>.Failure(result.ToGitCommandError());

            var references = new List<Reference>();
            foreach (var line in result.Stdout.Split('\n', StringSplitOptions.RemoveEmptyEntries))
            {
                var fields = line.Split('\t');
                // Lines whose first field is not an id of 40 or 64 hex digits are skipped.
                if (!Sha.TryParse(fields[0], out var sha))
                    continue;

                var fullReference = fields[1];
                var date = DateTimeOffset.FromUnixTimeSeconds(long.Parse(fields[3])).LocalDateTime;
                // Anything outside refs/heads/ came from the refs/remotes/ pattern, so that prefix
                // is cut off: refs/remotes/origin/main gives the name origin/main.
                if (fullReference.StartsWith(LocalBranchesPrefix))
                    references.Add(new LocalBranch(sha, fullReference, fullReference.Substring(LocalBranchesPrefix.Length), date, fields[2] == "*", fields[4]));
                else
                    references.Add(new Reference(sha, fullReference, fullReference.Substring(RemoteBranchesPrefix.Length), date));
            }

            return GitCommandResult<Reference[]>.Success(references.ToArray());
        }
    }
}
