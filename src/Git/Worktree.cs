namespace Fork.Git
{
    public class Worktree
    {
        public string Path { get; }
        /// <summary>
        /// The full ref checked out in the worktree, or the commit's Sha when it is detached.
        /// </summary>
        public string HeadString { get; }
        public string FriendlyName => System.IO.Path.GetFileName(Path);

        public Worktree(string path, string headString)
        {
            Path = path;
            HeadString = headString;
        }
    }
}
