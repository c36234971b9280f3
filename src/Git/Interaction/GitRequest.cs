/*
 * Collects the arguments of one git run and executes git synchronously in a working directory,
 * gathering the exit code, stdout and stderr into a GitRequestResult. Command appends and returns
 * the same request, so calls chain and can be spread over several statements before the single
 * Execute. A result turns into a GitCommandError whose text is git's stderr, or the exit code when
 * stderr is empty.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Fork.Git.Interaction
{
    /// <summary>
    /// One run of the git executable in a repository's folder.
    /// </summary>
    public class GitRequest
    {
        readonly string _workingDirectory;
        readonly List<string> _arguments = new List<string>();

        public GitRequest(GitModule gitModule) : this(gitModule.Path)
        {
        }

        internal GitRequest(string workingDirectory)
        {
            _workingDirectory = workingDirectory;
        }

        public GitRequest Command(params string[] args)
        {
            _arguments.AddRange(args);
            return this;
        }

        public GitRequestResult Execute()
        {
            var startInfo = new ProcessStartInfo("git")
            {
                WorkingDirectory = _workingDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8,
                CreateNoWindow = true
            };
            // ArgumentList passes each argument as its own item, so paths and format strings
            // holding spaces or tabs need no quoting.
            foreach (var argument in _arguments)
                startInfo.ArgumentList.Add(argument);

            using var process = Process.Start(startInfo);
            // Both streams are read at once so a full stderr pipe cannot stall git.
            var stderr = process.StandardError.ReadToEndAsync();
            var stdout = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            // WaitForExit runs after stdout has been read to its end, and stderr.Result waits for
            // the background read to finish.
            return new GitRequestResult(process.ExitCode, stdout, stderr.Result);
        }
    }

    public class GitRequestResult
    {
        public int ExitCode { get; }
        public string Stdout { get; }
        public string Stderr { get; }
        /// <summary>
        /// Only exit code zero counts as success, even when stdout holds output.
        /// </summary>
        public bool Success => ExitCode == 0;

        public GitRequestResult(int exitCode, string stdout, string stderr)
        {
            ExitCode = exitCode;
            Stdout = stdout;
            Stderr = stderr;
        }

        public GitCommandError ToGitCommandError()
        {
            var message = Stderr.Trim();
            // An empty stderr with exit code 128 gives "git exited with code 128".
            return new GitCommandError(message.Length > 0 ? message : $"git exited with code {ExitCode}");
        }
    }
}
