using System;

namespace Fork.Git
{
    public class Reference
    {
        public Sha Sha { get; }
        /// <summary>
        /// The whole ref name, such as "refs/heads/main"; empty for a commit that no ref names.
        /// </summary>
        public string FullReference { get; }
        public string Name { get; }
        public DateTime Date { get; }

        public Reference(Sha sha, string fullReference, string name, DateTime date)
        {
            Sha = sha;
            FullReference = fullReference;
            Name = name;
            Date = date;
        }
    }

    public class LocalBranch : Reference
    {
        /// <summary>
        /// True for the branch checked out in the repository's own folder.
        /// </summary>
        public bool IsActive { get; }
        /// <summary>
        /// The full ref of the remote branch this branch tracks; empty when it tracks none.
        /// </summary>
        public string Upstream { get; }

        public LocalBranch(Sha sha, string fullReference, string name, DateTime date, bool isActive, string upstream)
            : base(sha, fullReference, name, date)
        {
            IsActive = isActive;
            Upstream = upstream;
        }
    }
}
