using Autofac;
using DRAVEVIO.DriveStartup.Commands;
using Xunit;

// The wizard containers' forms (WinForms under Mono takes one UI thread at a time) and their recently-used store
// (one isolated-storage file) are shared by the tests here: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DriveStartupApp.Tests
{
    /// <summary>
    /// Closing the wizard disposes its container (DriveStartupModule.DisposeContainer).
    /// </summary>
    public class WizardCloseTests
    {
        [Fact]
        public void ContainerHoldingThePackageManagerCommandIsDisposedWithoutError()
        {
            var container = new ProjectRoundTripTests.Wizard().Build();
            // As the wizard's start resolves it for a package argument.
            container.Resolve<PackageManagerCommand>();

            container.Dispose();
        }
    }
}
