/*
 * Registers three steps with the designer's navigation service manager, one of them a sub-step. It
 * then reads the outcome through the navigation service resolved from the same container: the root
 * order after a move, stepping to the next root, and the count after unregistering the parent.
 */
using System.IO;
using System.IO.Abstractions;
using Autofac;
using DRAVEVIO.DriveStartup.Components.Steps;
using DRAVEVIO.DriveStartup.StepDesigner;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using Xunit;

namespace StepDesigner.Tests
{
    public class DesignerStepsTests
    {
        [Fact]
        public void Steps_added_in_the_designer_form_its_tree_and_a_removed_step_takes_its_sub_steps()
        {
            // The designer's own container, built as its module builds it.
            var log = new DSLoggerManager(Path.GetTempPath(), "StepDesigner.Tests", new FileSystem());
            var builder = new ContainerBuilder();
            builder.RegisterInstance<IDSLoggerManager>(log);
            builder.RegisterModule(new StepDesignerServicesModule(log));
            var container = IoC.Container = builder.Build();
            var steps = container.Resolve<INavigationServiceManager>();
            var tree = container.Resolve<INavigationService>();

            var motor = new GenericWizardStep();
            // encoder is tied to motor both ways, by ParentComponent and by motor's SubSteps, and
            // is still registered on its own below.
            var encoder = new GenericWizardStep { ParentComponent = motor };
            motor.SubSteps.Add(encoder);
            var drive = new GenericWizardStep();
            steps.Register(motor);
            steps.Register(encoder);
            steps.Register(drive);
            // Moves drive ahead of motor. The root order asserted next is drive then motor, with
            // encoder absent because it is a sub-step.
            steps.Move(drive, motor, null);

            Assert.Equal(new IWizardStep[] { drive, motor }, tree.RootSteps);
            tree.MoveTo(drive);
            tree.Next();
            Assert.Same(motor, tree.CurrentStep);
            steps.UnRegister(motor);
            // Three steps were registered; removing motor also drops encoder, leaving only drive.
            Assert.Equal(1, steps.Count);
        }
    }
}
