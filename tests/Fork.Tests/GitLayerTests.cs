/*
 * Tests opening repositories and resolving a named head against loaded references. The cases are
 * HEAD on a branch, a detached HEAD, an unknown name, a subfolder of a repository, a submodule, an
 * ordinary folder and a missing path.
 */
using System.IO;
using Fork.Git;
using Fork.Git.Commands;
using Xunit;

namespace Fork.Tests
{
    public class GitLayerTests
    {
        [Fact]
        public void NamedHeadResolvesToItsBranchOrToANewReferenceOrFails()
        {
            var path = TestGit.NewRepository();
            // Commit returns the new commit's SHA, used later both to detach onto and to compare
            // with.
            var first = TestGit.Commit(path, "a.txt", "second");
            var last = TestGit.Commit(path, "a.txt", "third");
            var module = new OpenGitRepositoryGitCommand().Execute(path).Result;
            var references = new GetReferencesGitCommand().Execute(module, SubDomain.LocalBranches).Result;
            var command = new GetNamedHeadGitCommand();

            var onBranch = command.Execute(module, references, "HEAD");
            Assert.True(onBranch.Succeeded);
            // Assert.Same requires the resolved head to be the object already in references, not
            // an equal new one.
            Assert.Same(references[0], onBranch.Result);
            Assert.Equal("main", onBranch.Result.Name);
            Assert.True(((LocalBranch)onBranch.Result).IsActive);
            Assert.Equal(last, onBranch.Result.Sha.ToString());

            TestGit.Run(path, "checkout", "-q", "--detach", first);
            var detached = command.Execute(module, references, "HEAD");
            Assert.True(detached.Succeeded);
            // A detached head yields a new reference named by the SHA's first seven characters,
            // with an empty full reference name.
            Assert.Equal(first.Substring(0, 7), detached.Result.Name);
            Assert.Equal("", detached.Result.FullReference);
            Assert.Equal(first, detached.Result.Sha.ToString());

            var missing = command.Execute(module, references, "no-such-branch");
            Assert.False(missing.Succeeded);
            Assert.Contains("no-such-branch", missing.Error.FriendlyDescription);
        }

        [Fact]
        public void OpeningTellsASubmoduleFromItsParentAndFailsOutsideAnyRepository()
        {
            var parent = TestGit.NewRepository();
            var submodule = TestGit.AddSubmodule(parent, TestGit.NewRepository(), "lib");
            Directory.CreateDirectory(Path.Combine(parent, "docs"));
            var command = new OpenGitRepositoryGitCommand();

            // Opening from a subfolder resolves to the repository's root.
            var openedParent = command.Execute(Path.Combine(parent, "docs"));
            Assert.Equal(ModuleType.Repository, openedParent.Result.Type);
            Assert.Equal(parent, openedParent.Result.Path);

            // A submodule opens as its own module, typed Submodule and named after its folder.
            var openedSubmodule = command.Execute(submodule);
            Assert.Equal(ModuleType.Submodule, openedSubmodule.Result.Type);
            Assert.Equal(submodule, openedSubmodule.Result.Path);
            Assert.Equal("lib", openedSubmodule.Result.RepositoryName);

            Assert.False(command.Execute(TestGit.NewFolder()).Succeeded);
            // A path that does not exist fails as well.
            Assert.False(command.Execute(Path.Combine(parent, "deleted")).Succeeded);
        }
    }
}
