/*
 * Simulates a toolbox drop on a new step's design surface by calling the surface's non-public
 * CreateInstance with a toolbox type through reflection. It then checks that the step gained
 * exactly one child component of the matching designer type, that the component's Control is the
 * returned control, and that the control is named by the component's Identyfier.
 */
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using System.Windows.Forms;
using Autofac;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Components.Steps;
using DRAVEVIO.DriveStartup.StepDesigner;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.WizardEngine.Api;
using Core.Lib.Interface;
using Core.Utils;
using Tests.Shared;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace StepDesigner.Tests
{
    public class DesignerToolboxDropTests
    {
        [Theory]
        [InlineData(typeof(DRAVEVIO.DriveStartup.Forms.Label), typeof(DsLabel))]
        [InlineData(typeof(DRAVEVIO.DriveStartup.Controls.BitStatusControls.BitsEditor), typeof(DsBitsEditor))]
        public void AToolboxTypeDroppedOnAStepsSurfaceBecomesAComponentOfTheStepWithItsNamedControl(System.Type toolboxType, System.Type componentType)
        {
            // Reuses the clipboard tests' container and step, so the surface comes from the same
            // caching surface manager.
            var container = DesignerClipboardTests.DesignerOnANewStep(out var step);
            var surface = (StepDesignerDesignSurface)container.Resolve<ICacheingDesignSurfaceManager>().GetDesignSurface(step);

            // A toolbox drop: .NET's designer host creates the toolbox type through the surface's CreateInstance
            // (Mono's host does not, so the test calls it as that host does).
            var control = (Control)typeof(StepDesignerDesignSurface).GetMethod("CreateInstance", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(surface, new object[] { toolboxType });

            var component = Assert.Single(step.ChildComponents);
            Assert.IsType(componentType, component);
            Assert.Same(component.Control, control);
            // Name must equal Identyfier in each theory case, Label to DsLabel and BitsEditor to
            // DsBitsEditor.
            Assert.Equal(component.Identyfier, control.Name);
        }
    }
}
