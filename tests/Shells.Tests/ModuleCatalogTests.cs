/*
 * Builds each shell's module catalog the way its Bootstrapper does and checks which module names
 * it holds. CreateCatalog makes the bootstrapper by reflection and calls its non-public
 * CreateModuleCatalog. The Pro test then initializes the catalog and checks the catalog order:
 * every dependency comes before the module that names it, and the workspace loader comes last. The
 * Entry test reads the names without initializing, then expects Initialize to throw.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Prism.Modularity;
using Xunit;

namespace Shells.Tests
{
    /// <summary>The module catalog each shell's Bootstrapper builds, validated and sorted by the catalog.</summary>
    public class ModuleCatalogTests
    {
        private static ModuleCatalog CreateCatalog(Assembly shell, string bootstrapper)
        {
            // Passing true to GetType makes a misspelled bootstrapper name throw here instead of
            // returning null. Passing true to CreateInstance lets it use a non-public
            // parameterless constructor.
            object instance = Activator.CreateInstance(shell.GetType(bootstrapper, true), true);
            // CreateModuleCatalog is looked up as a non-public instance method. If the lookup
            // finds nothing, GetMethod returns null and the Invoke below fails.
            MethodInfo create = instance.GetType().GetMethod("CreateModuleCatalog", BindingFlags.Instance | BindingFlags.NonPublic);
            // The method takes no arguments, so null is passed. A result that is not a
            // ModuleCatalog fails at the cast.
            return (ModuleCatalog)create.Invoke(instance, null);
        }

        [Fact]
        public void TheProCatalogHoldsEveryModuleAfterItsDependencies()
        {
            ModuleCatalog catalog = CreateCatalog(typeof(Apps.ProLevel.App).Assembly, "Apps.ProLevel.Bootstrapper");

            // Initialize runs the catalog's validation before Modules is read. This is the step
            // that throws ModularityException in the entry test.
            catalog.Initialize();

            // The names keep the catalog's order, so IndexOf gives each module's position.
            var names = catalog.Modules.Select(m => m.ModuleName).ToList();
            // Assert.Subset takes the superset first, so every listed name must be in the catalog.
            // Extra modules, such as plug-ins, still pass.
            Assert.Subset(names.ToHashSet(), new[]
            {
                "OpcServerModule", "DriveNavigationProModule", "MenubarModule", "DriveControlPanelModule", "DriveControlToolbarModule",
                "WindowManagerModule", "WorkSpaceModule", "DriveStatusModule", "CustomParameterBrowserModule", "MonitorModule",
                "HelpAboutModule", "FaultLoggerModule", "RepositoryModule", "ParameterBrowserModuleV2", "BackupRestoreModule",
                "ApplicationParameterModule", "PSL2LoggerModule", "SupportPackageModule", "OfflineDriveContainerModule",
                "DrivesInstalledBaseModule", "DriveDisconnectionModule", "StartupSenderServiceModule", "MacroModule", "WorkSpaceLoaderModulePro"
            }.ToHashSet());
            foreach (ModuleInfo module in catalog.Modules)
            {
                // A dependency passes only if it is found (index 0 or more) and sits before its
                // module. For example, a module at 5 depending on one at 7 fails, with the message
                // naming the module "after" that dependency. With duplicate names, IndexOf sees
                // only the first.
                Assert.All(module.DependsOn, d => Assert.True(names.IndexOf(d) >= 0 && names.IndexOf(d) < names.IndexOf(module.ModuleName), module.ModuleName + " after " + d));
            }
            // The workspace loader comes last: it waits for every module named in the list, plug-ins included.
            Assert.Equal("WorkSpaceLoaderModulePro", names.Last());
            // The module at the end of the catalog must list MacroModule among the modules it
            // depends on.
            Assert.Contains("MacroModule", catalog.Modules.Last().DependsOn);
        }

        [Fact]
        public void TheEntryCatalogHoldsEveryModuleButItsHiddenNamesAreRejected()
        {
            // Modules is read here without Initialize, so the name check below runs even though
            // initialization fails afterwards.
            ModuleCatalog catalog = CreateCatalog(typeof(Apps.EntryLevel.App).Assembly, "Apps.EntryLevel.Bootstrapper");

            var names = catalog.Modules.Select(m => m.ModuleName).ToList();
            Assert.Subset(names.ToHashSet(), new[]
            {
                "OpcServerModule", "DriveNavigationModule", "MenubarModule", "DriveControlPanelModule", "DriveControlToolbarModule",
                "WindowManagerModule", "WorkSpaceModule", "DriveStatusModule", "CustomParameterBrowserModule", "MonitorModule",
                "HelpAboutModule", "FaultLoggerModule", "ParameterBrowserModuleV2", "RepositoryModule", "BackupRestoreEntryModule",
                "DrivesInstalledBaseModule", "StartupSenderServiceModule", "DriveDisconnectionModule", "MacroModule", "WorkSpaceLoaderModule"
            }.ToHashSet());
            // Its dependency names come from the protector's encrypted string table, which is not in the tree:
            // the stand-in lookup gives no text, and the catalog refuses a dependency on a module it cannot find.
            Assert.Throws<ModularityException>(() => catalog.Initialize());
        }
    }
}
