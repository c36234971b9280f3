namespace Fork.Git
{
    public enum ModuleType
    {
        Repository,
        Submodule
    }

    public class GitModule
    {
        /// <summary>
        /// The root of the working tree, as git reports it.
        /// </summary>
        public string Path { get; }
        public ModuleType Type { get; }
        public string RepositoryName => System.IO.Path.GetFileName(Path);

        public GitModule(string path, ModuleType type)
        {
            Path = path;
            Type = type;
        }
    }
}
