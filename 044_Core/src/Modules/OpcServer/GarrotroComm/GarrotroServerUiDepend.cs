using Core.Lib.Garrotro;
using Core.Lib.Interface;
using Unity;

namespace Core.Modules.OpcServer.GarrotroComm
{
    /// <summary>
    /// The Garrotro server the OPC server module starts for the application's windows: it notifies
    /// the user interface directly and opens its channel on the serial port the settings name.
    /// </summary>
    public class GarrotroServerUiDepend : BaseGarrotroServer
    {
        public GarrotroServerUiDepend(IUnityContainer unityContainer, ICustomLogger logger, IGarrotroWrapperProvider garrotroWrapperProvider,
            IGarrotroWrapperProxy garrotroWrapperProxy, IGarrotroChannelOriginator garrotroChannelOriginator, IDriveLanguages driveLanguages)
            : base(unityContainer, logger, garrotroWrapperProvider, garrotroWrapperProxy, garrotroChannelOriginator, driveLanguages)
        {
        }

        protected override bool NotifyUIDirectly => true;

        /// <summary>
        /// The channel of the serial port the settings name (for example COM3).
        /// </summary>
        protected override int CreateNewChannel()
        {
            string port = Core.Properties.Settings.Default.SerialComPort ?? string.Empty;
            return GarrotroChannelOriginator.CreateGarrotroChannel(GarrotroPortType.Serial, "COM", port.Replace("COM", string.Empty));
        }
    }
}
