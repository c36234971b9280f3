/*
 * Lists a repository's worktrees by parsing the output of git worktree list --porcelain, which
 * separates worktrees by blank lines.
 */
using System;
using System.Collections.Generic;
using Fork.Git.Interaction;

namespace Fork.Git.Commands
{
    public class GetWorktreesGitCommand
    {
        public GitCommandResult<Worktree[]> Execute(GitModule gitModule)
        {
            var result = new GitRequest(gitModule).Command("worktree", "list", "--porcelain").Execute();
            if (!result.Success)
                return GitCommandResult<Worktree[]>.Failure(result.ToGitCommandError());

            // Each worktree is a block of "key value" lines; a detached one names no branch.
            var worktrees = new List<Worktree>();
            foreach (var block in result.Stdout.Split("\n\n", StringSplitOptions.RemoveEmptyEntries))
            {
                var fields = new Dictionary<string, string>();
                foreach (var line in block.Split('\n', StringSplitOptions.RemoveEmptyEntries))
                {
                    // Each line splits at its first space into key and value. A lone key, such as
                    // detached, maps to an empty string.
                    var parts = line.Split(' ', 2);
                    fields[parts[0]] = parts.Length > 1 ? parts[1] : "";
                }

                // A block without a worktree line is skipped. The head string is the branch's full
                // ref, or the HEAD commit id when the block has no branch line.
                if (fields.TryGetValue("worktree", out var path))
                    worktrees.Add(new Worktree(path, fields.GetValueOrDefault("branch") ?? fields.GetValueOrDefault("HEAD")));
            }

            return GitCommandResult<Worktree[]>.Success(worktrees.ToArray());
        }
    }
}
