/*
 * Registers the drive-connectivity services with an Autofac container, each as one shared instance
 * for the container's lifetime.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation;
using DRAVEVIO.DriveStartup.DriveConnectivity.BoardCreation.Builders;
using DRAVEVIO.DriveStartup.DriveConnectivity.Drive.Faults;
using DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat;
using Autofac;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.DriveConnectivity
{
    #region Using Directives

    using Autofac;

    #endregion

    public class DriveConnectivityAutofacModule : Module
    {
        #region Overrides
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // UnicosBoardBuilder and UnknownBoardBuilder are both registered as BoardBuilder. When
            // a single BoardBuilder is requested, Autofac returns the later registration. When an
            // IEnumerable<BoardBuilder> is requested, it returns both in registration order.
            // Reordering these lines therefore changes which builder a single-service consumer
            // gets.
            builder.RegisterType<UnicosBoardBuilder>().As<BoardBuilder>().SingleInstance();

            builder.RegisterType<DriveLanguageService>().As<IDriveLanguageService>().SingleInstance();
            builder.RegisterType<UnknownBoardBuilder>().As<BoardBuilder>().SingleInstance();
            // BoardFactory, DriveParametersContainer and DisplayUnitFactory are registered without
            // As, so they resolve only by their concrete type and not through any interface.
            builder.RegisterType<BoardFactory>().SingleInstance();
            builder.RegisterType<DriveStatusTranslator>().As<IDriveStatusTranslator>().SingleInstance();
            builder.RegisterType<DisplayFormatEnumResolver>().As<IDisplayFormatEnumResolver>().SingleInstance();
            builder.RegisterType<DisplayFormatValueConverter>().As<IDisplayFormatValueConverter>().SingleInstance();
            builder.RegisterType<FaultLoggerPriovider>().As<Api.Drive.Faults.IFaultLoggerProvider>().SingleInstance();
            builder.RegisterType<DriveParametersContainer>().SingleInstance();
            builder.RegisterType<DisplayUnitFactory>().SingleInstance();
        }
        #endregion
    }
}
