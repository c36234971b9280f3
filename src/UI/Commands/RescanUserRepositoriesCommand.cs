using System.Collections.Generic;
using System.IO;
using Fork.Git.Commands;
using Fork.Settings;

namespace Fork.UI.Commands
{
	public class RescanUserRepositoriesCommand
	{
		/// <summary>
		/// Adds to the root the repository that holds path or, when there is none, the
		/// repositories in its subfolders: those right below it, or at any depth when recursive.
		/// </summary>
		public void Execute(string path, bool recursive)
		{
			var found = new List<string>();
			Scan(path, recursive, true, found);
			ForkSettings.Default.RepositoryManager.AddRepositories(found.ToArray(), null);
		}

		private static void Scan(string path, bool recursive, bool isTop, List<string> found)
		{
			var result = new OpenGitRepositoryGitCommand().Execute(path);
			if (result.Succeeded)
			{
				found.Add(result.Result.Path);
				return;
			}

			if (!Directory.Exists(path) || !(isTop || recursive))
				return;

			foreach (var directory in Directory.GetDirectories(path))
				Scan(directory, recursive, false, found);
		}
	}
}
