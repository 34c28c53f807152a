/*
 * Builds the wizard's container, adds the shipped Commissioning package, and lets the
 * connection-state mismatch handler fill the incompatible-versions dialog. The test then walks the
 * dialog's control tree to find the package box and the software information box.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Autofac;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Packaging;
using DRAVEVIO.DriveStartup.Handlers;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.WizardEngine.Api.Packaging;
using Xunit;

namespace DriveStartupApp.Tests
{
    /// <summary>
    /// The dialog the wizard shows when a drive's boards do not match the open project, as its mismatch handlers fill it.
    /// </summary>
    public class BoardMismatchDialogTests
    {
        [Fact]
        public void MismatchHandlerFillsTheWizardsDialogWithTheDrivesBoardsAndTheProposedPackage()
        {
            // Clears any synchronization context left on the thread before the container's
            // components are made.
            SynchronizationContext.SetSynchronizationContext(null);
            using (var container = new ProjectRoundTripTests.Wizard().Build())
            {
                var packages = container.Resolve<IPackageManagementService>();
                packages.AddPackage(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Repo", "Packages", "Commissioning", "Commissioning.dspack"));
                // Exactly one package must be offered for the current mode, and it must be a
                // DriveStartupPackage.
                var shipped = Assert.IsAssignableFrom<DriveStartupPackage>(Assert.Single(packages.GetPackagesForCurrentMode()));
                var dialog = Assert.IsType<IncompatibleSwVersionsDialog>(container.Resolve<IIncompatibleSwVersionsDialog>());

                // The handler returns false for the shipped package, and the dialog's contents are
                // checked after it.
                Assert.False(new Project2ConnectionStateBindingErrorHandlerBase(dialog, container.Resolve<IDriveConnectivityService>()).Handle(shipped));

                var box = Assert.Single(Descendants(dialog).OfType<PackagesDescriptionBox>());
                Assert.Equal(new[] { shipped }, box.Package);
                Assert.Single(Descendants(dialog).OfType<SoftwareInformationBox>());
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            // A recursive walk that yields each child followed by all of its descendants, so
            // controls nested inside panels are found too.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }
    }
}
