/*
 * Tests the drive start-up wizard's entry points: how its command-line arguments are parsed, which
 * status text shows after a step is saved, how the launcher handles an unparsable launch and its
 * shutdown, and the argument array built for the shell. Fakes stand in for the UI service and the
 * step; each answers a call by its member name, such as "ShowStatus" or "get_State", and returns
 * null otherwise.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.MessageLoggers;
using DriveStartupLauncherModule;
using Tests.Shared;
using Unity;
using Xunit;

namespace DriveStartupApp.Tests
{
    public class DriveStartupAppTests
    {
        /// <summary>
        /// The lower-case case shows that the mode is matched case-sensitively: "production"
        /// matches nothing and the mode stays Commissioning.
        /// </summary>
        [Theory]
        [InlineData("Production", DriveStartupMode.Production)]
        [InlineData("Commissioning", DriveStartupMode.Commissioning)]
        [InlineData("production", DriveStartupMode.Commissioning)]
        public void WizardReadsItsStartArguments(string mode, DriveStartupMode expected)
        {
            // The first value is the project file; the rest are option and value pairs.
            var args = new DriveStartupArguments(new[] { "site.dsproj", "-package", "drive.dspack", "-step", "Motor", "-mode", mode, "-stepDefinitionValidation", "False" });

            Assert.Equal("site.dsproj", args.ProjectFile);
            Assert.Equal("drive.dspack", args.Package);
            Assert.Equal("Motor", args.ProjectStepToOpen);
            Assert.Equal(expected, args.UserMode);
            Assert.False(args.StepDefinitionFileValidation);
            // No new-project path option is given, so this stays false.
            Assert.False(args.IsNewProjectPathSpecified);
        }

        [Fact]
        public void AStepSavedUncompletedShowsItsWarningAndACompletedOneShowsReady()
        {
            // Holds the last text passed to ShowStatus, so each SetStatus call can be checked in
            // turn.
            string status = null;
            var workspace = new Workspace(null, Fake<IUIService>.Of((n, a) => { if (n == "ShowStatus") status = (string)a[0]; return null; }));
            var messages = new StepMessageLogger();
            messages.AddWarning("Download the step");

            // An uncompleted step with a logged warning gets the READYWITHERRORS format, filled
            // with the WARNING word and the warning text.
            new SaveStepCommandHelper().SetStatus(workspace, Fake<IWizardStep>.Of((n, a) => n == "get_State" ? (object)WizardStepState.Uncompleted : null), messages);
            Assert.Equal(string.Format(Translator.Translate("READYWITHERRORS"), Translator.Translate("WARNING"), "Download the step"), status);

            // The logger still holds the warning, but a completed step shows plain READY.
            new SaveStepCommandHelper().SetStatus(workspace, Fake<IWizardStep>.Of((n, a) => n == "get_State" ? (object)WizardStepState.Completed : null), messages);
            Assert.Equal(Translator.Translate("READY"), status);
        }

        [Fact]
        public void ProjectPathWithADashStaysTheProjectFile()
        {
            // The dash inside the file name does not make it an option.
            var args = new DriveStartupArguments(new[] { "site-a.dsproj", "-step", "Motor" });

            Assert.Equal(("site-a.dsproj", "Motor"), (args.ProjectFile, args.ProjectStepToOpen));
        }

        [Fact]
        public void LaunchWithUnreadableArgumentsOpensNothingAndShutdownReleasesTheWizard()
        {
            var module = new DriveStartupModule(new UnityContainer());
            var launcher = new DriveStartupLauncher(module);

            // An option without its value cannot be parsed: the wizard logs it and does not start.
            launcher.Launch(new[] { "-mode" });
            Assert.False(module.IsRunning());
            Assert.True(module.DisplayReLaunchWarning());

            // Shutdown disposes both the launcher and the module it wraps.
            launcher.Shutdown();
            Assert.True(launcher.IsDisposed);
            Assert.True(module.IsDisposed);
        }

        [Fact]
        public void ShellCommandLineIsHandedOnFileFirstThenMode()
        {
            var args = new DriveStartupArgumentsBuilder("line.pddz", new List<string> { "other.pdm" }).Build();

            // Names come from the protected string table (no text here); the values keep their places.
            Assert.Equal(4, args.Length);
            // Index 1 holds the file, and index 2 repeats the name at index 0.
            Assert.Equal("line.pddz", args[1]);
            Assert.Equal(args[0], args[2]);
        }
    }
}
