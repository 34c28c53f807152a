using Core.Lib.Garrotro;
using Core.Lib.Interface;
using Unity;

namespace Core.Modules.OpcServer.GarrotroComm
{
    /// <summary>
    /// The Garrotro server the virtual user sets run on (registered under its name): its drives
    /// sit on the communication library's virtual-drive channel.
    /// </summary>
    public class VDGarrotroServer : BaseGarrotroServer
    {
        public VDGarrotroServer(IUnityContainer unityContainer, ICustomLogger logger, IGarrotroWrapperProvider garrotroWrapperProvider,
            IGarrotroWrapperProxy garrotroWrapperProxy, IGarrotroChannelOriginator garrotroChannelOriginator, IDriveLanguages driveLanguages)
            : base(unityContainer, logger, garrotroWrapperProvider, garrotroWrapperProxy, garrotroChannelOriginator, driveLanguages)
        {
        }

        protected override int CreateNewChannel()
        {
            return GarrotroChannelOriginator.CreateGarrotroChannel(GarrotroPortType.VirtualDrive, nameof(GarrotroPortType.VirtualDrive), string.Empty);
        }
    }
}
