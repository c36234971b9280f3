using System;

namespace Fork.Git
{
    /// <summary>
    /// Parts of a repository's data that can be loaded again separately.
    /// </summary>
    [Flags]
    public enum SubDomain
    {
        LocalBranches = 1,
        Worktrees = 2,
        State = 4,
        ChangedFiles = 8,
        UntrackedChangedFiles = 16,
        RemoteBranches = 32
    }
}
