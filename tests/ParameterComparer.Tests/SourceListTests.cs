using System.IO;
using System.Linq;
using Autofac;
using Autofac.Core;
using Core.Lib.Interface;
using Core.Utils;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Parameters.DriveSWDatabase;
using DRAVEVIO.DriveStartup.Parameters.OPC;
using DRAVEVIO.DriveStartup.Parameters.StepsDefinition;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.ParameterComparer;
using Unity;
using Unity.Lifetime;
using WizardDrive.Tests;
using Xunit;

namespace ParameterComparer.Tests
{
    public class SourceListTests
    {
        [Fact]
        public void The_parameter_sources_that_the_new_comparison_dialog_lists_are_built()
        {
            // The comparer's container as ParameterComparerModule builds it, signatures not validated.
            var builder = new ContainerBuilder();
            builder.RegisterInstance<IDSLoggerManager>(new QuietLogger()).ExternallyOwned();
            // The shell's container, holding what the shell's bootstrapper registers that the comparer takes.
            var unity = new UnityContainer();
            unity.RegisterType<IDriveLanguages, DriveLanguages>(new ContainerControlledLifetimeManager());
            builder.RegisterInstance<IUnityContainer>(unity).ExternallyOwned();
            builder.RegisterModule(new ParameterComparerBootstraper(new QuietLogger(), false));
            // The software types file ships beside the tools, not with this part: an empty one here.
            var softwareTypes = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(softwareTypes, "<SoftwareTypes/>");
            builder.Register(c => new SoftwareInfoProvider(softwareTypes)).As<ISoftwareInfoProvider>().SingleInstance();

            using (var container = builder.Build())
            {
                // Every registered source but the OPC board's: its drive connector needs the boards' configuration (shipped
                // with the wizard's) and, under Mono, stops at Core's WPF-typed InstanceContainer.
                var sources = container.ComponentRegistry.RegistrationsFor(new TypedService(typeof(IParameterSource)))
                    .Where(r => r.Activator.LimitType != typeof(OPCBoardParameterSource))
                    .Select(r => container.ResolveComponent(r, Enumerable.Empty<Parameter>())).ToArray();
                Assert.Contains(sources, s => s is StepsDefinitionParametersSource);
                Assert.Contains(sources, s => s is DriveSoftwareParametersSource);
                // Each offers its location selector, as the dialog lists it.
                Assert.All(sources, s => Assert.NotNull(s.GetType().GetCustomAttributes(typeof(UrlSelectorAttribute), true).SingleOrDefault()));
            }
        }
    }
}
