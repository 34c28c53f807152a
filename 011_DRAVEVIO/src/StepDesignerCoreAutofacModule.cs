/*
 * Registers the step designer core services with an Autofac container. Most are single shared
 * instances, the file watcher is created per resolve, and two component verifiers are registered
 * under enum keys so they can be looked up by key.
 */
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Api.Components.Creation;
using DRAVEVIO.StepDesigner.Core.Api.Projects;
using DRAVEVIO.StepDesigner.Core.Api.Validation;
using DRAVEVIO.StepDesigner.Core.Components.Creation;
using DRAVEVIO.StepDesigner.Core.Projects;
using DRAVEVIO.StepDesigner.Core.Validation;

using Autofac;

namespace DRAVEVIO.StepDesigner.Core
{
    public class StepDesignerCoreAutofacModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // The lambda hands the factory the resolving context and the open generic
            // DsGenericComponent type as plain values, instead of letting Autofac choose its
            // constructor.
            builder.Register(x => new ComponentBuilderFactory(x.Resolve<IComponentContext>(),
                    typeof(DriveStartup.Components.DsGenericComponent<,>)))
                .As<IComponentBuilderFactory>().SingleInstance();

            // One shared instance serves both its own type and Subject, so code resolving either
            // one sees the same state.
            builder.RegisterType<ProjectWatchingSubject>()
                .AsSelf()
                .As<Subject>().SingleInstance();

            builder.RegisterType<DefaultSaveStepDefinitionValidationStrategy>()
                .As<ISaveStepDefinitionValidationStrategy>().SingleInstance();

            builder.RegisterType<WizardStepsPersister>()
                .As<IWziardStepsPersister>()
                .SingleInstance();

            builder.RegisterType<StepDefinitionFileHelper>().As<IStepDefinitionFileHelper>().SingleInstance();

            builder.RegisterType<FilePermissionChecker>().As<IFilePermissionChecker>().SingleInstance();

            builder.RegisterType<ComponentVerifierFactory>()
                .As<IComponentVerifierFactory>()
                .SingleInstance();

            RegisterComponentVerifiers(builder);

            builder.RegisterType<StepDefinitionSchemaValidator>()
                .As<IStepDefinitionSchemaValidator>()
                .SingleInstance();

            // No lifetime is set, so Autofac's default gives each resolve a new watcher.
            builder.RegisterType<FileWatcher>().As<IFileWatcher>();
        }

        private static void RegisterComponentVerifiers(ContainerBuilder builder)
        {
            // Register validation functions
            builder.RegisterType<ComponentIdVerifier>()
                .Keyed<IComponentVerifier>(ComponentVerifierType.ComponentId)
                .SingleInstance();

            builder.RegisterType<ComponentAmountVerifier>()
                .Keyed<IComponentVerifier>(ComponentVerifierType.AmountComponentOnStep)
                .SingleInstance();
        }
    }
}
