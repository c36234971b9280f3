/*
 * Carries the outcome of a git command: a null Error means success, and the generic form adds the
 * value produced. An error holds text meant for the user, and NotFound marks a missing path.
 */
namespace Fork.Git
{
    public class GitCommandError
    {
        public string FriendlyDescription { get; }

        public GitCommandError(string friendlyDescription)
        {
            FriendlyDescription = friendlyDescription;
        }

        public class NotFound : GitCommandError
        {
            public NotFound(string friendlyDescription) : base(friendlyDescription)
            {
            }
        }
    }

    public class GitCommandResult
    {
        public GitCommandError Error { get; }
        /// <summary>
        /// Succeeded tests only whether Error is null, so Failure needs a non-null error to count
        /// as a failure.
        /// </summary>
        public bool Succeeded => Error == null;

        protected GitCommandResult(GitCommandError error)
        {
            Error = error;
        }

        public static GitCommandResult Success() => new GitCommandResult(null);

        public static GitCommandResult Failure(GitCommandError error) => new GitCommandResult(error);
    }

    public class GitCommandResult<T> : GitCommandResult
    {
        public T Result { get; }

        GitCommandResult(T result, GitCommandError error) : base(error)
        {
            Result = result;
        }

        public static GitCommandResult<T> Success(T result) => new GitCommandResult<T>(result, null);

        /// <summary>
        /// new hides the base Failure so that the generic class returns its own type. Result is
        /// then default, which is null for reference types.
        /// </summary>
        public static new GitCommandResult<T> Failure(GitCommandError error) => new GitCommandResult<T>(default, error);

        /// <summary>
        /// The outcome without its value, for callers that take any command's result.
        /// </summary>
        public GitCommandResult ToGitCommandResult() => this;
    }
}
