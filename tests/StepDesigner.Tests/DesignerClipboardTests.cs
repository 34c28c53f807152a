using System.IO;
using System.Linq;
using System.IO.Abstractions;
using Autofac;
using DRAVEVIO.DriveStartup.Components.Steps;
using DRAVEVIO.DriveStartup.StepDesigner;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Api.Components.Creation;
using DRAVEVIO.StepDesigner.Core.Api.Clipboard;
using DRAVEVIO.WizardEngine.Api;
using Tests.Shared;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components;
using Core.Lib.Interface;
using Core.Utils;
using Unity;
using Unity.Lifetime;
using System.ComponentModel.Design;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands;
using Xunit;

namespace StepDesigner.Tests
{
    public class DesignerClipboardTests
    {
        /// <summary>The designer's own container, built as its module builds it, moved to a new step.</summary>
        internal static IContainer DesignerOnANewStep(out GenericWizardStep step)
        {
            // Built as the designer's module builds it.
            var log = new DSLoggerManager(Path.GetTempPath(), "StepDesigner.Tests", new FileSystem());
            var builder = new ContainerBuilder();
            builder.RegisterInstance<IDSLoggerManager>(log);
            builder.RegisterModule(new StepDesignerServicesModule(log));
            // An empty toolbox: its items name the AutoSizeToolboxItem that Mono's System.Design lacks.
            builder.RegisterInstance(new DRAVEVIO.DriveStartup.StepDesigner.Toolbox.Toolbox()).As<DRAVEVIO.DriveStartup.StepDesigner.Toolbox.Toolbox>().As<System.Drawing.Design.IToolboxService>();
            // What the designer takes from the host shell's container.
            var unity = new UnityContainer();
            unity.RegisterType<IDriveLanguages, DriveLanguages>(new ContainerControlledLifetimeManager());
            builder.RegisterInstance<IUnityContainer>(unity);
            // The designer's UI service, which the shell form serves (not built here).
            builder.RegisterInstance(Fake<IUIService>.Of((name, args) => null));
            var container = IoC.Container = builder.Build();
            step = new GenericWizardStep();
            container.Resolve<INavigationServiceManager>().Register(step);
            container.Resolve<INavigationService>().MoveTo(step);
            return container;
        }

        [Fact]
        public void AComponentOnAStepsSurfaceIsCopiedAndPasted()
        {
            var container = DesignerOnANewStep(out var step);
            // A label on the step, built as the designer's builders build it, and shown on the step's surface.
            var label = Assert.IsType<DsLabel>(container.Resolve<IComponentBuilderFactory>().GetBuilder(typeof(DRAVEVIO.DriveStartup.Forms.Label)).Construct());
            step.ChildComponents.Add(label);
            label.Display();
            var surface = (StepDesignerDesignSurface)container.Resolve<ICacheingDesignSurfaceManager>().GetDesignSurface(step);
            IClipboardHandler clipboard = surface.GetClipboard();
            Assert.False(clipboard.CanPaste);

            surface.SelectionService.SetSelectedComponents(new[] { label.Control });
            Assert.True(clipboard.CanCopy);
            clipboard.Copy();
            Assert.True(clipboard.CanPaste);
            clipboard.Paste();

            Assert.Equal(2, step.ChildComponents.Count);
            var pasted = Assert.IsType<DsLabel>(step.ChildComponents.Last());
            Assert.NotEqual(label.Identyfier, pasted.Identyfier);
            Assert.Same(pasted.Control, surface.SelectionService.PrimarySelection);
        }

        [Fact]
        public void TheEditMenuOfAStepsSurfaceIsBuiltWithTheCommandTheDesignerLacksDisabled()
        {
            var container = DesignerOnANewStep(out var step);
            var surface = (StepDesignerDesignSurface)container.Resolve<ICacheingDesignSurfaceManager>().GetDesignSurface(step);
            var menuService = (IMenuCommandService)surface.DesignerHost.GetService(typeof(IMenuCommandService));

            // The designer registers no View Code command, so its item is built disabled.
            var menu = new ContextMenuStrip();
            new EditMenuGenerator().CreateForMenuService(menu, menuService);
            Assert.Equal(6, menu.Items.Count);
            Assert.Equal("View Code", menu.Items[5].Text);
            Assert.False(menu.Items[5].Enabled);
        }
    }
}
