using System;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Fork.Settings
{
	/// <summary>
	/// The user's settings, kept as JSON in the local application data folder under "Fork".
	/// </summary>
	public class ForkSettings
	{
		static readonly string FilePath = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Fork", "settings.json");

		public static ForkSettings Default { get; } = File.Exists(FilePath)
			? JsonSerializer.Deserialize<ForkSettings>(File.ReadAllText(FilePath))
			: new ForkSettings();

		public RepositoryManagerSettings RepositoryManager { get; set; } = new RepositoryManagerSettings();

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true }));
		}

		/// <summary>
		/// Saved repositories and the folders (categories) they are sorted into. Every change is
		/// saved at once.
		/// </summary>
		public class RepositoryManagerSettings
		{
			// Parent id of the repositories and folders at the top level.
			public const int RootId = -1;

			public Repository[] Repositories { get; set; } = Array.Empty<Repository>();
			public Category[] Categories { get; set; } = Array.Empty<Category>();

			public Category AddNewCategory(Category parent)
			{
				var category = new Category
				{
					Id = Categories.Length == 0 ? 0 : Categories.Max(x => x.Id) + 1,
					ParentId = parent?.Id ?? RootId,
					Name = "New Folder"
				};
				Categories = Categories.Append(category).ToArray();
				Changed();
				return category;
			}

			public void AddRepositories(string[] paths, Category category)
			{
				var added = paths.Distinct().Filter(path => !Repositories.AnyItem(x => x.Path == path)).Select(path => new Repository
				{
					Name = Path.GetFileName(path),
					Path = path,
					ParentId = category?.Id ?? RootId
				});
				Repositories = Repositories.Concat(added).ToArray();
				Changed();
			}

			public void MoveCategory(Category category, int parentId)
			{
				category.ParentId = parentId;
				Changed();
			}

			public void MoveRepository(Repository repository, int parentId)
			{
				repository.ParentId = parentId;
				Changed();
			}

			public void RenameCategory(Category category, string name)
			{
				category.Name = name;
				Changed();
			}

			public void RenameRepository(Repository repository, string name)
			{
				repository.Name = name;
				Changed();
			}

			public void RemoveRepositories(Repository[] repositories)
			{
				Repositories = Repositories.Filter(x => !repositories.ContainsItem(x));
				Changed();
			}

			/// <summary>
			/// Removes the folders; what they held, repositories and folders, moves to the root.
			/// </summary>
			public void RemoveCategories(Category[] categories)
			{
				Categories = Categories.Filter(x => !categories.ContainsItem(x));
				bool InRemoved(int parentId) => categories.AnyItem(x => x.Id == parentId);
				foreach (var category in Categories.Filter(x => InRemoved(x.ParentId)))
					category.ParentId = RootId;
				foreach (var repository in Repositories.Filter(x => InRemoved(x.ParentId)))
					repository.ParentId = RootId;
				Changed();
			}

			static void Changed() => Default.Save();

			public class Repository
			{
				public string Name { get; set; }
				public string Path { get; set; }
				public int ParentId { get; set; } = RootId;
				/// <summary>
				/// A colour name or #RRGGBB value to mark the repository with; null for none.
				/// </summary>
				public string Color { get; set; }
			}

			public class Category
			{
				public int Id { get; set; }
				public int ParentId { get; set; } = RootId;
				public string Name { get; set; }
			}
		}
	}
}
