/*
 * Removes every saved repository whose path opens as a git submodule, then prunes categories that
 * are left without content, and saves the settings. The candidate list holds categories with no
 * repositories directly under them, checked against the repository list after the removal. Each
 * pass of the loop removes the candidates that no category names as parent, so nested empty
 * categories are cleared from the leaves upward, one level per pass.
 */
using Fork.Git;
using Fork.Git.Commands;
using Fork.Settings;

namespace Fork.UI.Commands
{
	public class RemoveSubmodulesFromRepositoryManagerCommand
	{
		public void Execute()
		{
			ForkSettings.RepositoryManagerSettings repositoryManager = ForkSettings.Default.RepositoryManager;

			var repositoriesToRemove = repositoryManager.Repositories.Filter(x => IsSubmodule(x));

			repositoryManager.RemoveRepositories(repositoriesToRemove);

			var categories = repositoryManager.Categories.Filter(c => !ContainsRepos(c.Id, repositoryManager.Repositories));

			// The limit of 100 passes bounds the loop. Example: with empty categories A > B > C,
			// pass one removes C, pass two removes B and pass three removes A. A candidate that
			// still holds a subcategory survives.
			for (int i = 0; i < 100; i++)
			{
				var emptyCategories = categories.Filter(c => !ContainsCategories(c.Id, repositoryManager.Categories));

				if (emptyCategories.Length == 0)
					break;

				repositoryManager.RemoveCategories(emptyCategories);
				categories = categories.Filter(c => !emptyCategories.ContainsItem(c));
			}

			ForkSettings.Default.Save();
		}

		private bool ContainsRepos(int categoryId, ForkSettings.RepositoryManagerSettings.Repository[] repositories)
		{
			foreach (var x in repositories)
			{
				if (x.ParentId == categoryId)
					return true;
			}

			return false;
		}

		private bool ContainsCategories(int categoryId, ForkSettings.RepositoryManagerSettings.Category[] categories)
		{
			foreach (var x in categories)
			{
				if (x.ParentId == categoryId)
					return true;
			}

			return false;
		}

		private static bool IsSubmodule(ForkSettings.RepositoryManagerSettings.Repository repository)
		{
			GitCommandResult<GitModule> command = new OpenGitRepositoryGitCommand().Execute(repository.Path);

			// A repository whose path cannot be opened counts as not being a submodule, so it is
			// kept.
			if (!command.Succeeded)
				return false;

			return command.Result.Type == ModuleType.Submodule;
		}
	}
}
