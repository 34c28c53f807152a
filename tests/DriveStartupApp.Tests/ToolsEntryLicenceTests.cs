/*
 * Builds the launcher module against fakes and captures the command it adds to the Tools menu,
 * then checks that the command is enabled and active only when the licence provider reports a
 * control start-up licence. The entry is captured while the module's constructor runs, so
 * ToolsEntry reads it only after the module is built.
 */
using System;
using System.Windows.Input;
using Core.Lib.Interface;
using Core.Services;
using Core.Utils.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Unity;
using Unity.Lifetime;
using Tests.Shared;
using Xunit;

namespace DriveStartupApp.Tests
{
    /// <summary>The start-up wizard's entry in the shell's Tools menu, as the launcher module adds it.</summary>
    public class ToolsEntryLicenceTests
    {
        private static DelegateCommand<object> ToolsEntry(bool licensed)
        {
            DelegateCommand<object> entry = null;
            // Each call reaches this handler as a member name and its arguments: an Add whose
            // fifth argument is the Tools category yields its third argument as the command. If no
            // such Add is made, entry stays null.
            IMenuBar menuBar = Fake<IMenuBar>.Of((name, args) =>
            {
                if (name == "Add" && (MenubarCategory)args[4] == MenubarCategory.Tools) entry = (DelegateCommand<object>)args[2];
                return null;
            });
            // The licence fake answers only the IsControlStartupLicensed getter; every other
            // member gives null.
            ILicenseProvider licence = Fake<ILicenseProvider>.Of((name, args) => name == "get_IsControlStartupLicensed" ? (object)licensed : null);

            var container = new UnityContainer();
            // One catalog instance is held for the container's lifetime.
            container.RegisterType<IModuleInstanceCatalog, ModuleInstanceCatalog>(new ContainerControlledLifetimeManager());

            new global::DriveStartupLauncherModule.DriveStartupLauncherModule(container, menuBar, licence, Fake<ILocalizationProvider>.Of((name, args) => null));
            return entry;
        }

        [Fact]
        public void TheToolsEntryLaunchesTheWizardOnlyWithAControlStartupLicence()
        {
            DelegateCommand<object> unlicensed = ToolsEntry(false);
            // CanExecute is reached through ICommand; both it and IsActive must follow the licence
            // value.
            Assert.False(((ICommand)unlicensed).CanExecute(null));
            Assert.False(unlicensed.IsActive);

            DelegateCommand<object> licensed = ToolsEntry(true);
            Assert.True(((ICommand)licensed).CanExecute(null));
            Assert.True(licensed.IsActive);
        }
    }
}
