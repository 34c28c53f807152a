/*
 * Builds the designer's Autofac container from StepDesignerServicesModule and round-trips steps
 * through its persister and the wizard's loader. The first test persists a registered step holding
 * a label with a display condition and a sub-step to a file, then loads it back. The second
 * persists a step with a described enable condition and a dated translation to a string under the
 * German culture, then loads it from that content, restoring the thread culture afterwards.
 */
using System.IO;
using System.Linq;
using System.IO.Abstractions;
using DRAVEVIO.WizardEngine.Api.Steps;
using Autofac;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Conditions;
using DRAVEVIO.DriveStartup.Components.Steps;
using DRAVEVIO.DriveStartup.StepDesigner;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.ComponentFactory;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Api.Projects;
using DRAVEVIO.WizardEngine.Api;
using Xunit;

namespace StepDesigner.Tests
{
    public class StepsSchemaTests
    {
        // The step designer's services, as the designer registers them.
        private static IContainer DesignerContainer()
        {
            var log = new DSLoggerManager(Path.GetTempPath(), "StepDesigner.Tests", new FileSystem());
            var builder = new ContainerBuilder();
            builder.RegisterInstance<IDSLoggerManager>(log);
            builder.RegisterModule(new StepDesignerServicesModule(log));
            // Each call replaces the static IoC.Container, so code reading that static sees the
            // most recently built container.
            return IoC.Container = builder.Build();
        }

        [Fact]
        public void A_step_with_a_label_and_a_sub_step_saved_by_the_designer_is_checked_against_the_schema_and_loaded_by_the_wizard()
        {
            var container = DesignerContainer();
            var types = container.Resolve<WizardComponentsSchemaLoader>();
            // Checks the name-to-type map first, so a missing DsLabel entry fails here rather than
            // during loading.
            Assert.True(types.TryGetValue("DsLabel", out var labelType));
            Assert.Equal(typeof(DsLabel), labelType);

            var step = new GenericWizardStep();
            var label = new DsLabel { DisplayName = "Motor data" };
            label.DisplayConditions.Add(new PythonCodeCondition("drive.ready"));
            step.ChildComponents.Add(label);
            step.SubSteps.Add(new GenericWizardStep { ParentComponent = step });
            // The file-based Persist below is given no steps, so the registered step is what gets
            // written.
            container.Resolve<INavigationServiceManager>().Register(step);
            string file = Path.GetTempFileName();
            container.Resolve<IWziardStepsPersister>().Persist(file, new DefinitionConfig { Version = "1.0", Status = DefinitionConfig.ReleaseMode });

            // Read back as the wizard (and the designer reopening the file) loads it.
            var loaded = Assert.Single(container.Resolve<IWizardStepsLoader>().LoadSteps(file));
            // The file is deleted before the asserts run, so a failing assert leaves no temporary
            // file behind.
            File.Delete(file);
            Assert.IsType<GenericWizardStep>(Assert.Single(Assert.IsType<GenericWizardStep>(loaded).SubSteps));
            var read = Assert.IsType<DsLabel>(Assert.Single(loaded.ChildComponents));
            Assert.Equal("Motor data", read.DisplayName);
            Assert.Equal("drive.ready", Assert.Single(read.DisplayConditions).Expression);
        }

        [Fact]
        public void A_step_with_a_described_condition_and_a_translation_dated_31_December_saved_by_the_designer_loads_under_de_DE()
        {
            var container = DesignerContainer();

            var step = new GenericWizardStep { DisplayName = "Motor" };
            step.EnableConditions.Add(new PythonCodeCondition("drive.ready", "Drive is ready"));
            // The timestamp carries a time of day down to seconds, so the round trip must keep
            // more than the date.
            var dated = new System.DateTime(2020, 12, 31, 13, 14, 15);
            step.Config.ConfigpkgTranslations.Add(new TranslationEntry("Silnik", "", "pl-PL", true, dated, step));
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // German formats dates and numbers differently from the invariant culture, so any
            // culture-dependent formatting in saving or loading would change the read-back values.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                string content = container.Resolve<IWziardStepsPersister>().PersistToString(new IWizardStep[] { step }, new DefinitionConfig { Version = "1.0", Status = DefinitionConfig.ReleaseMode });

                var loaded = Assert.Single(container.Resolve<IWizardStepsLoader>().LoadStepsFromContent(content));
                var condition = Assert.IsType<PythonCodeCondition>(Assert.Single(loaded.EnableConditions));
                Assert.Equal(("drive.ready", "Drive is ready"), (condition.Expression, condition.Description));
                // Only the pl-PL entry is compared, so any other entries the step's Config may
                // hold do not matter.
                Assert.Equal(dated, loaded.Config.ConfigpkgTranslations.Single(t => t.LanguageId == "pl-PL").TranslationTimestamp);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
