using System;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Forms;
using Xunit;

// The progress dialog runs a modal loop: WinForms under Mono takes one UI thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DriveStartupUi.Tests
{
    public class ProgressDialogTests
    {
        // The window the UI service shows its dialogs over (the wizard's or the comparer's shell).
        private sealed class Shell : IShell
        {
            public string Status { get; set; }
            public ScalableForm MainForm => null;
            public void InvokeOnGui(Action<Control> action) => action(null);
        }

        [Fact]
        public void WorkRunsBehindTheProgressDialogAndItsFaultReachesTheCaller()
        {
            // The UI service builds its progress dialog (and its image) when it is made, as the
            // wizard's and the comparer's containers make it for their commands.
            using (var ui = new UIService(new Shell()))
            {
                bool ran = false;
                ui.RunWithProgress(progress => ran = true);
                Assert.True(ran);

                var fault = new InvalidOperationException("drive lost");
                Assert.Same(fault, Assert.Throws<InvalidOperationException>(() => ui.RunWithProgress(progress => throw fault)));
            }
        }

        [Fact]
        public void StatusShownBeforeTheMainWindowExistsDoesNotFail()
        {
            // At start-up the shell has no main window yet; its status text goes to the splash.
            var shell = new Shell();
            using (var ui = new UIService(shell))
            {
                ui.ShowStatus("Connecting");
                Assert.Null(shell.Status);
            }
        }
    }
}
