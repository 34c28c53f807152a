/*
 * Covers three places where the step designer hands off to other parts.
 * CompareStepDefinitionCommand runs against fakes that record what the parameter comparer's Start
 * receives, and the comparer's own ComparerArguments parses that record. TestStepDefinitionCommand
 * checks whether the wizard launcher module is in its catalog. A definition saved by
 * WizardStepsPersister is read back by XmlVersioning. CatalogOf builds the one-module catalogs the
 * commands receive.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Parameters.OPC;
using DRAVEVIO.DriveStartup.StepDesigner.Api;
using DRAVEVIO.DriveStartup.StepDesigner.Commands;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Versioning;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.ParameterComparer;
using DRAVEVIO.StepDesigner.Core;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Core.Lib.UsageAnalytics;
using Microsoft.Practices.Prism.Modularity;
using Tests.Shared;
using Xunit;

namespace StepDesigner.Tests
{
    /// <summary>
    /// The designer's joins: its commands to the launchers that the shell's plug-in modules bring (the catalog names
    /// each module as the directory catalog reads it, from the module's attribute), and its saved file to the versioning.
    /// </summary>
    public class DesignerJoinsTests
    {
        /// <summary>
        /// Builds a catalog with one module, named from the type's ModuleAttribute and located by
        /// its assembly-qualified name; a type without that attribute throws
        /// NullReferenceException.
        /// </summary>
        private static ModuleCatalog CatalogOf(Type module)
        {
            var catalog = new ModuleCatalog();
            catalog.AddModule(new ModuleInfo(module.GetCustomAttribute<ModuleAttribute>().ModuleName, module.AssemblyQualifiedName));
            return catalog;
        }

        [Fact]
        public void CompareHandsTheComparerTheStepDefinitionTheParameterSourceAndTheCurrentStep()
        {
            // Stays null unless the fake comparer gets a Start call, so a command that never
            // launches leaves nothing to parse.
            string[] started = null;
            IDSLoggerManager logger = Fake<IDSLoggerManager>.Of((name, args) => null);
            IParameterComparerModule comparer = Fake<IParameterComparerModule>.Of((name, args) =>
            {
                // Calls reach the fake by member name, with property reads as get_ names. Start's
                // first argument is kept, LoggerManager is answered with the shared logger, and
                // every other call gets null.
                if (name == "Start") started = (string[])args[0];
                return name == "get_LoggerManager" ? logger : null;
            });
            var launcher = new ParameterComparerLauncherModule.ParameterComparerLauncher(comparer, Fake<IUsageAnalyticsCollector>.Of((name, args) => null));
            IProjectManagementService project = Fake<IProjectManagementService>.Of((name, args) =>
                name == "get_IsProjectPresent" ? true : name == "get_CurrentFile" ? (object)"line.xml" : null);
            IWizardStep step = Fake<IWizardStep>.Of((name, args) => name == "get_Identyfier" ? "Motor" : null);
            var context = new StepDesignerContext(logger) { ParameterSource = "drive.dcparamsx", ParameterSourceType = typeof(OPCBoardParameterSource) };

            // The UI service fake throws on any call, so a message or prompt during Execute fails
            // the test.
            new CompareStepDefinitionCommand(CatalogOf(typeof(ParameterComparerLauncherModule.ParameterComparerLauncherModule)), project,
                Fake<INavigationService>.Of((name, args) => name == "get_CurrentStep" ? step : null), context, launcher,
                Fake<IUIService>.Of((name, args) => throw new InvalidOperationException(name)), logger).Execute(null);

            // Read back by the comparer's own argument reader, as its module reads its start arguments.
            object read = Activator.CreateInstance(typeof(IParameterComparerLauncher).Assembly.GetType("DRAVEVIO.ParameterComparer.ComparerArguments", true), new object[] { started });
            object Arg(string name) => read.GetType().GetProperty(name).GetValue(read);
            // Filter is the current step's Identyfier, the source pair comes from the context, and
            // the target file is the project's current file. The target type appears in no input,
            // so the command side sets it.
            Assert.Equal(false, Arg("StepDefinitionFileValidation"));
            Assert.Equal("Motor", Arg("Filter"));
            Assert.Equal("drive.dcparamsx", Arg("SourceDataSource"));
            Assert.Equal("OPCBoardParameterSource", Arg("SourceDataSourceType"));
            Assert.Equal("line.xml", Arg("TargetDataSource"));
            Assert.Equal("StepsDefinitionParametersSource", Arg("TargetDataSourceType"));
        }

        [Fact]
        public void TestInTheWizardFindsTheWizardsLauncherModule()
        {
            IDesignerProjectManager project = Fake<IDesignerProjectManager>.Of((name, args) => null);
            // Only the catalog, navigation and logger are given and the other dependencies are
            // null, so IsDriveStartupInstalled has to answer from the catalog.
            var command = new TestStepDefinitionCommand(project, null, null, CatalogOf(typeof(global::DriveStartupLauncherModule.DriveStartupLauncherModule)), null, null,
                Fake<INavigationService>.Of((name, args) => null), null, null, Fake<IDSLoggerManager>.Of((name, args) => null));

            Assert.True(command.IsDriveStartupInstalled());
        }

        [Fact]
        public void AStepDefinitionSavedAtVersion1_2ReopensAt1_2()
        {
            var persister = new WizardStepsPersister(null, null, null, null);
            string file = Path.GetTempFileName();
            try
            {
                // No steps are needed, because the version goes into the file even for an empty
                // definition.
                persister.Persist(file, persister.PersistToString(new List<IWizardStep>(), new DefinitionConfig { Version = "1.2", Status = DefinitionConfig.ReleaseMode }));

                // The designer's project manager takes the opened file's version from this versioning.
                Assert.Equal("1.2", new XmlVersioning().GetVersion(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
