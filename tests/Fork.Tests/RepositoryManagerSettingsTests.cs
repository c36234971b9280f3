/*
 * Tests the saved repository tree: removing submodules, rescanning a folder, moving repositories
 * and removing folders. Changes are checked in the shared live settings and in the settings file
 * read back from the local application-data folder, so each operation must save as it goes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Fork.Settings;
using Fork.UI.Commands;
using Xunit;

namespace Fork.Tests
{
    public class RepositoryManagerSettingsTests
    {
        /// <summary>
        /// Both tests share the process-wide default settings; xUnit builds a new instance per
        /// test, so the constructor empties them before each one.
        /// </summary>
        readonly ForkSettings.RepositoryManagerSettings _settings = ForkSettings.Default.RepositoryManager;

        public RepositoryManagerSettingsTests()
        {
            _settings.RemoveRepositories(_settings.Repositories);
            _settings.RemoveCategories(_settings.Categories);
        }

        static ForkSettings.RepositoryManagerSettings ReadSavedFile()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Fork", "settings.json");
            return JsonSerializer.Deserialize<ForkSettings>(File.ReadAllText(path)).RepositoryManager;
        }

        [Fact]
        public void RemovingSubmodulesPrunesTheFoldersTheyLeaveEmpty()
        {
            var parent = TestGit.NewRepository();
            var submodule = TestGit.AddSubmodule(parent, TestGit.NewRepository(), "lib");
            var outer = _settings.AddNewCategory(null);
            var inner = _settings.AddNewCategory(outer);
            var kept = _settings.AddNewCategory(null);
            // The parent sits at the root, the submodule two folders deep, and a missing path in
            // kept, so the removal must spare paths that merely fail to open.
            _settings.AddRepositories(new[] { parent }, null);
            _settings.AddRepositories(new[] { submodule }, inner);
            _settings.AddRepositories(new[] { Path.Combine(parent, "deleted") }, kept);

            new RemoveSubmodulesFromRepositoryManagerCommand().Execute();

            foreach (var settings in new[] { _settings, ReadSavedFile() })
            {
                Assert.Equal(new[] { parent, Path.Combine(parent, "deleted") }, settings.Repositories.Select(x => x.Path));
                // inner goes because the submodule left it empty, and outer then goes because
                // inner was its only content.
                Assert.Equal(new[] { kept.Id }, settings.Categories.Select(x => x.Id));
            }
        }

        [Fact]
        public void RemovedFoldersHandTheirRepositoriesToTheRootAndRescanAddsOnlyRepositories()
        {
            var folder = TestGit.NewFolder();
            var first = TestGit.NewRepository(Path.Combine(folder, "first"));
            var second = TestGit.NewRepository(Path.Combine(folder, "second"));
            Directory.CreateDirectory(Path.Combine(folder, "plain"));

            new RescanUserRepositoriesCommand().Execute(folder, false);
            Assert.Equal(new[] { first, second }, _settings.Repositories.Select(x => x.Path).OrderBy(x => x));
            // Rescanning adds only the two repositories, both at the root, whose parent id is -1;
            // the plain folder is skipped.
            Assert.All(_settings.Repositories, x => Assert.Equal(-1, x.ParentId));

            var outer = _settings.AddNewCategory(null);
            var inner = _settings.AddNewCategory(outer);
            _settings.MoveRepository(_settings.Repositories[0], outer.Id);
            _settings.MoveRepository(_settings.Repositories[1], inner.Id);
            _settings.RenameCategory(inner, "Work");

            // Removing outer sends its own repository to the root, while inner moves to the root
            // with its repository and its new name.
            _settings.RemoveCategories(new[] { outer });

            var saved = ReadSavedFile();
            Assert.Equal(new[] { -1, inner.Id }, saved.Repositories.Select(x => x.ParentId));
            Assert.Equal(("Work", -1), (saved.Categories.Single().Name, saved.Categories.Single().ParentId));
        }
    }
}
