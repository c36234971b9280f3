/*
 * Builds disposable git repositories by running the real git through GitRequest, and moves the
 * settings folder out of the user's profile before any test runs. NewFolder supplies a fresh
 * directory for every caller. NewRepository turns it into a repository on branch main, with a
 * local identity and one commit so HEAD exists. Commit and AddSubmodule then add history on top.
 * Every git call goes through Run.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Fork.Git.Interaction;

namespace Fork.Tests
{
    /// <summary>
    /// Makes throw-away repositories in the temp folder with the real git.
    /// </summary>
    static class TestGit
    {
        /// <summary>
        /// Points the local application data folder, and so the saved settings, at a temp folder.
        /// </summary>
        [ModuleInitializer]
        internal static void KeepSettingsInTempFolder() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewFolder());

        /// <summary>
        /// Each call creates a new directory under temp/fork-tests, named by a GUID in "N" format
        /// (32 hex digits, no dashes), so tests never share a folder.
        /// </summary>
        public static string NewFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "fork-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static string Run(string directory, params string[] args)
        {
            var result = new GitRequest(directory).Command(args).Execute();
            // A failing git command throws with its arguments and stderr, so a broken setup step
            // fails there instead of in a later assertion.
            if (!result.Success)
                throw new InvalidOperationException($"git {string.Join(" ", args)}: {result.Stderr}");
            return result.Stdout.Trim();
        }

        public static void Identify(string repository)
        {
            Run(repository, "config", "user.name", "Fork Tests");
            Run(repository, "config", "user.email", "tests@example.com");
        }

        public static string NewRepository(string path = null)
        {
            path ??= NewFolder();
            Directory.CreateDirectory(path);
            Run(path, "init", "-q", "-b", "main");
            // Setting the identity locally lets the first commit succeed without relying on the
            // machine's global git config.
            Identify(path);
            Commit(path, "README", "first");
            return path;
        }

        public static string Commit(string repository, string file, string content)
        {
            File.WriteAllText(Path.Combine(repository, file), content);
            Run(repository, "add", ".");
            Run(repository, "commit", "-q", "-m", content);
            // Returns the full hash of the new HEAD commit, with the trailing newline removed by
            // Run.
            return Run(repository, "rev-parse", "HEAD");
        }

        public static string AddSubmodule(string repository, string source, string name)
        {
            // Git does not accept a local path as a submodule source unless file-protocol access
            // is allowed, so the setting is passed for this one command.
            Run(repository, "-c", "protocol.file.allow=always", "submodule", "add", "-q", source, name);
            Run(repository, "commit", "-q", "-m", "add " + name);
            return Path.Combine(repository, name);
        }
    }
}
