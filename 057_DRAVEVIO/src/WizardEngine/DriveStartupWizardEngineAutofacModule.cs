/*
 * Registers wizard-engine services with Autofac: one shared recently-used policy, a singleton
 * recently-used project list built from it, a new steps loader per resolve with a singleton
 * factory producing them, and a single-drive completion check strategy.
 */
using DRAVEVIO.DataStructures;
using DRAVEVIO.DriveStartup.Services.Api.Package;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api.Steps;
using DRAVEVIO.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Steps.XmlParsing;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using DRAVEVIO.DriveStartup.WizardEngine.RecentlyUsedService;

namespace DRAVEVIO.WizardEngine
{
    public class DriveStartupWizardEngineAutofacModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // One policy instance is shared, so the recently-used service registered next always
            // receives that same instance.
            builder.RegisterType<LastRecentlyUsedPolicy>().As<IRecentlyUsedPolicy>().SingleInstance();

            builder.Register(x => new RecentlyUsedService<ProjectInfo>(p => p.Location, x.Resolve<IRecentlyUsedPolicy>(), x.Resolve<IDSLoggerManager>())).As<IRecentlyUsedService<ProjectInfo>>().SingleInstance();

            builder.RegisterType<WizardStepsLoader>().AsSelf().As<IWizardStepsLoader>().InstancePerDependency();
            // The factory itself is shared, but the loader is per-dependency, so each factory call
            // yields a new loader.
            builder.RegisterGeneratedFactory<ServiceFactory<IWizardStepsLoader>>().SingleInstance();

            // The constructor parameter named "validator" receives the Drive-keyed validator, so
            // renaming that parameter stops this match.
            builder.RegisterType<DefaultWizardStepCompletitionCheckStrategy>()
                .WithParameter(
                    new ResolvedParameter(
                        (p, c) => p.Name == "validator",
                        (p, c) => c.ResolveKeyed<IDataBindingValidator>(BindingValidatorMode.Drive)))
                .Keyed<IWizardStepCompletitionCheckStrategy>(DRAVEVIO.Model.Package.PackageMultiplicity.SingleDrive)
                .Keyed<IWizardStepCompletitionCheckStrategy>(DRAVEVIO.Model.Package.PackageMultiplicity.SingleDrive)
                .SingleInstance();
        }
    }
}
