using System.IO;
using System.IO.Abstractions;
using System.Xml;
using Autofac;
using DRAVEVIO.DriveStartup.Components;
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
using DRAVEVIO.WizardEngine.Steps.XmlParsing;
using Xunit;

namespace StepDesigner.Tests
{
    public class StepsSchemaTests
    {
        [Fact]
        public void A_step_with_a_label_is_saved_checked_against_the_schema_and_its_label_read_back()
        {
            var log = new DSLoggerManager(Path.GetTempPath(), "StepDesigner.Tests", new FileSystem());
            var builder = new ContainerBuilder();
            builder.RegisterInstance<IDSLoggerManager>(log);
            builder.RegisterModule(new StepDesignerServicesModule(log));
            var container = IoC.Container = builder.Build();
            var types = container.Resolve<WizardComponentsSchemaLoader>();
            Assert.True(types.TryGetValue("DsLabel", out var labelType));
            Assert.Equal(typeof(DsLabel), labelType);

            var step = new GenericWizardStep();
            step.ChildComponents.Add(new DsLabel { DisplayName = "Motor data" });
            container.Resolve<INavigationServiceManager>().Register(step);
            string file = Path.GetTempFileName();
            container.Resolve<IWziardStepsPersister>().Persist(file, new DefinitionConfig { Version = "1.0", Status = DefinitionConfig.ReleaseMode });

            // Saved as the designer's validator wants it; the label's element names its type, whose configurator reads it.
            var doc = new LoadXmlStrategy(new SchemaUtils()).LoadXml(file);
            File.Delete(file);
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ns", doc.DocumentElement.NamespaceURI);
            XmlElement saved = (XmlElement)doc.SelectSingleNode("//ns:ChildComponents/*", ns);
            Assert.True(types.TryGetValue(saved.GetAttribute("type", "http://www.w3.org/2001/XMLSchema-instance"), out var readType));
            var label = (DsLabel)System.Activator.CreateInstance(readType);
            container.Resolve<IWizardComponentConfiguratorProvider>().GetConfigurator(readType).Configure(label, saved, ns, null);
            Assert.Equal("Motor data", label.DisplayName);
        }
    }
}
