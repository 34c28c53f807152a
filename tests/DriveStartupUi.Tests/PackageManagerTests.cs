/*
 * Checks that a package added and then removed in the package manager dialog's view model is not
 * installed when Apply runs. The view model starts with one installed package, an empty second
 * list and no open project. Its edits are queued until Apply. The PackageService stub records the
 * file names passed to AddPackage(string), so an empty record shows that nothing was installed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Xunit;

namespace DriveStartupUi.Tests
{
    /// <summary>
    /// The package manager dialog's pending edits, as Apply hands them to the package service.
    /// </summary>
    public class PackageManagerTests
    {
        [Fact]
        public void PackageAddedThenRemovedBeforeApplyIsNotInstalled()
        {
            var installed = new DriveStartupPackage { FileName = "a.pkg", Version = "1.0" };
            var added = new DriveStartupPackage { FileName = "b.pkg", Version = "2.0" };
            var service = new PackageService();
            // The first list holds the one installed package, the second list is empty, and
            // NoProject reports that no project is open.
            var viewModel = new PackageManagerViewModel(new List<IPackage> { installed }, new List<IPackage>(), new NoProject(), service);

            // The order matters: the add and its removal both come before Apply, so the two edits
            // must cancel each other out in the pending set.
            viewModel.AddPackage(added);
            viewModel.RemoveSimilarPackages(added);
            viewModel.Apply();

            // Had b.pkg survived the removal, its FileName would appear here through
            // AddPackage(string).
            Assert.Empty(service.Added);
            // Sequence equality: the installed list must still be exactly the original package, in
            // the same order.
            Assert.Equal(new IPackage[] { installed }, viewModel.InstalledPackages);
        }

        /// <summary>
        /// A stub with no packages. Only AddPackage(string) records anything. The members that
        /// return results the test has no use for throw NotSupportedException instead of returning
        /// a value, and the remaining void members do nothing.
        /// </summary>
        private sealed class PackageService : IPackageManagementService
        {
            public readonly List<string> Added = new List<string>();
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// The service always reports itself as saved.
            /// </summary>
            public bool IsSaved => true;
            public IEnumerable<IPackage> PackagesByStepDefinition => new IPackage[0];
            public IEnumerable<IPackage> Packages => new IPackage[0];
            public IPackage AddPackage(string fileName) { Added.Add(fileName); return null; }
            public IPackage AddPackage(IPackage package) => throw new NotSupportedException();
            public IPackage AddPackages(List<IPackage> packages) => throw new NotSupportedException();
            public IPackage GetPackageByVersion(string version) => throw new NotSupportedException();
            public IList<IPackage> GetPackagesForCurrentMode() => throw new NotSupportedException();
            public List<IPackage> ReadPackagesFromFile(string fileName) => throw new NotSupportedException();
            public void ReadInstalledPackages() { }
            public void RemoveAllPackages() { }
            public void RemoveSimilarPackages(IPackage package) { }
            public void SavePackages() { }
            public void Dispose() { }
        }

        /// <summary>
        /// A stub with no open project: IsProjectPresent is false, there are no current packages
        /// and no current file. Opening, creating or unloading a project throws.
        /// </summary>
        private sealed class NoProject : IProjectManagementService
        {
            public string CurrentFile => null;
            public IPackage[] CurrentPackages => new IPackage[0];
            public ProjectInfo CurrentProject => null;
            public bool IsDirty => false;
            public bool IsProjectPresent => false;
            public void CreateNewProject(ProjectInfo projInfo) => throw new NotSupportedException();
            public Project GetProject() => null;
            public void MarkProjectDirty() { }
            public void OpenProject(Project project, string filename = null) => throw new NotSupportedException();
            public void SetName(string name) { }
            public void UnloadProject() => throw new NotSupportedException();
        }
    }
}
