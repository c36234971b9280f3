namespace Fork.Git
{
    /// <summary>
    /// What a repository tab has loaded from git.
    /// </summary>
    public class RepositoryData
    {
        public Reference[] References { get; }
        public WorktreeList Worktrees { get; }

        public RepositoryData(Reference[] references, Worktree[] worktrees)
        {
            References = references;
            Worktrees = new WorktreeList { Items = worktrees };
        }

        public class WorktreeList
        {
            public Worktree[] Items { get; init; }
        }
    }
}
