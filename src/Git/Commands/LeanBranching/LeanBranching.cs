using Fork.Git.Interaction;

namespace Fork.Git.Commands.LeanBranching
{
    /// <summary>
    /// Finds the branches that work is compared with: the local main branch and its upstream.
    /// </summary>
    public static class LeanBranching
    {
        /// <summary>
        /// The local branch that tracks origin's default branch, or else the one named main or
        /// master; null when there is none.
        /// </summary>
        public static LocalBranch LocalMain(Reference[] references, GitModule gitModule)
        {
            var localBranches = references.CompactMap(x => x as LocalBranch);
            var originHead = new GitRequest(gitModule).Command("symbolic-ref", "-q", "refs/remotes/origin/HEAD").Execute();
            return (originHead.Success ? localBranches.FirstItem(x => x.Upstream == originHead.Stdout.Trim()) : null)
                ?? localBranches.FirstItem(x => x.Name == "main" || x.Name == "master");
        }

        /// <summary>
        /// The remote branch that localBranch tracks; null when it tracks none.
        /// </summary>
        public static Reference Upstream(Reference[] references, LocalBranch localBranch)
            => references.FirstItem(x => x.FullReference == localBranch?.Upstream);
    }
}
