/*
 * Registers this project's control services with an Autofac container: dialog view factories, the
 * board prospector, plot serialization, the drive status indicator and the data-logger changed
 * event. Every registration is SingleInstance, so each resolve returns one shared object per
 * container. The two plot serializers are each registered both as IPlotSerialization and as
 * themselves, so the manager can receive each concrete serializer.
 */
namespace DRAVEVIO.DriveStartup.Controls
{
    using DRAVEVIO.DriveStartup.Controls.Api;
    using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
    using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
    using DRAVEVIO.DriveStartup.Controls.DataLogger;
    using DRAVEVIO.DriveStartup.Controls.Ploting.Serialization;

    using Autofac;

    using Microsoft.Practices.Prism.PubSubEvents;

    using System.IO.Abstractions;
    using System.Runtime.Serialization;

    /// <summary>
    /// Drive Startup Custom Control Autofac Module
    /// </summary>
    /// <seealso cref="Autofac.Module" />
    public class DriveStartupControlsAutofacModule : Module
    {
        /// <summary>
        /// Override to add registrations to the container.
        /// </summary>
        /// <remarks>
        /// Note that the ContainerBuilder parameter is unique to this module.
        /// </remarks>
        /// <param name="builder">The builder through which components can be
        /// registered.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<BoardSelectorDialogViewFactory>().As<IBoardSelectorDialogViewFactory>().SingleInstance();
            builder.RegisterType<SelectFolderDialogViewFactory>().As<ISelectFolderDialogViewFactory>().SingleInstance();
            builder.RegisterType<OpenFielDialogViewFactory>().As<IOpenFileDialogViewFactory>().SingleInstance();
            builder.RegisterType<BoardProspector>().As<IBoardProspector>().SingleInstance();
            // AsSelf lets the manager registration below resolve this concrete type by name. When
            // IPlotSerialization alone is resolved, Autofac returns the last registration, which
            // is LegacyPlotSerialization.
            builder.RegisterType<ProtobufPlotSerialization>().As<IPlotSerialization>().AsSelf().SingleInstance();
            builder.RegisterType<LegacyPlotSerialization>().As<IPlotSerialization>().AsSelf().SingleInstance();
            // Built by a lambda, so resolution fails if IFileSystem or Utils.IDSLoggerManager has
            // no registration in the container.
            builder.Register(x => new PlotSerializationManager(x.Resolve<IFileSystem>(), x.Resolve<ProtobufPlotSerialization>(), x.Resolve<LegacyPlotSerialization>(), x.Resolve<Utils.IDSLoggerManager>())).As<IPlotSerializationManager>().SingleInstance();
            builder.RegisterType<LegacyPlotSerializationBinder>().As<SerializationBinder>().SingleInstance();
            builder.RegisterType<DriveStatusIndicator>().AsSelf().SingleInstance();
            // Fetches the event from the IEventAggregator once; later resolves reuse that same
            // event object.
            builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<DataLoggerChangedGlobalEvent>()).AsSelf().SingleInstance();
        }
    }
}
