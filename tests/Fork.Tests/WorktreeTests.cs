/*
 * Checks three things about worktrees. Adding one checks out the chosen branch in the new folder.
 * The worktree list then reports both branches, main first. A second worktree for main, which the
 * repository already has checked out, is refused with a readable error.
 */
using System.IO;
using Fork.Git.Commands;
using Xunit;

namespace Fork.Tests
{
    public class WorktreeTests
    {
        [Fact]
        public void AddingAWorktreeChecksOutTheBranchThereAndRefusesABranchCheckedOutAlready()
        {
            var path = TestGit.NewRepository();
            TestGit.Run(path, "branch", "feature/login");
            var module = new OpenGitRepositoryGitCommand().Execute(path).Result;
            // The folder name app-feature-login is what FriendlyName is expected to report for
            // this worktree below.
            var worktreePath = PathHelper.NormalizeUnix(Path.Combine(TestGit.NewFolder(), "app-feature-login"));

            var added = new AddWorktreeGitCommand().Execute(module, worktreePath, "feature/login", null);

            Assert.True(added.Succeeded);
            Assert.Equal("feature/login", TestGit.Run(worktreePath, "branch", "--show-current"));
            var worktrees = new GetWorktreesGitCommand().Execute(module).Result;
            // The main worktree comes first and the added one second, each identified by its full
            // ref name.
            Assert.Equal(new[] { "refs/heads/main", "refs/heads/feature/login" }, System.Array.ConvertAll(worktrees, x => x.HeadString));
            Assert.Equal("app-feature-login", worktrees[1].FriendlyName);

            // main is still checked out in the original repository, so git refuses to check it out
            // in another worktree.
            var refused = new AddWorktreeGitCommand().Execute(module, Path.Combine(TestGit.NewFolder(), "again"), "main", null);
            Assert.False(refused.Succeeded);
            Assert.Contains("already checked out", refused.Error.FriendlyDescription);
        }
    }
}
