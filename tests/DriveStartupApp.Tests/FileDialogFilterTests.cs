/*
 * Reads the filters of three of the wizard's file dialogs through non-public members and checks
 * that each ends in a valid description and pattern pair: the project command's filter, the
 * package manager's open dialog and the data grid's save dialog.
 */
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Tests.Shared;
using Xunit;

namespace DriveStartupApp.Tests
{
    /// <summary>
    /// The filters the wizard's file dialogs take from its text table: FileDialog.Filter refuses a text without '|',
    /// which a key missing from the table is.
    /// </summary>
    public class FileDialogFilterTests
    {
        [Fact]
        public void TheProjectPackageAndGridDialogsGetValidFilters()
        {
            string project = (string)typeof(ProjectCommand).GetProperty("ProjectFileFilter", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Assigning Filter throws ArgumentException when the text has no '|' part, so the
            // assignment is itself part of the check.
            using (var save = new SaveFileDialog { Filter = project })
            {
                Assert.EndsWith("(*.dsproj)|*.dsproj", save.Filter);
            }

            // The package manager is built over fakes that return empty package arrays for its
            // package lists and null for every other call.
            using (var packages = new PackageManagerDialog(Fake<IPackageManagementService>.Of((n, a) => n == "get_Packages" ? new IPackage[0] : null),
                Fake<IUIService>.Of((n, a) => null), new ApplicationLanguageChangedEvent(),
                Fake<IProjectManagementService>.Of((n, a) => n == "get_CurrentPackages" ? new IPackage[0] : null), new DSLoggerManager(null, "test", new System.IO.Abstractions.FileSystem())))
            {
                // The extension is set before the open dialog is read, because the filter checked
                // below must name *.dspack.
                packages.PackageFileExtension = "dspack";
                var open = (OpenFileDialog)typeof(PackageManagerDialog).GetProperty("OpenFileDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(packages);
                Assert.EndsWith("(*.dspack)|*.dspack", open.Filter);
            }

            var grid = (SaveFileDialog)typeof(DRAVEVIO.DriveStartup.Forms.DataGridView).GetMethod("SaveFileDialogUsedToSave", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Assert.Equal("Text file (*.txt)|*.txt", grid.Filter);
        }
    }
}
