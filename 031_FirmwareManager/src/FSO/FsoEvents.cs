using Core.Lib.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace FirmwareManager.FSO
{
    /// <summary>
    ///  This class defines the Fso-reading-info finished Event
    /// </summary>
    public class FsoReadingInfoFinishedEvent : PubSubEvent<IdentifiableEventArgs<FsoModuleAndPackageData>>
    {
    }

    /// <summary>
    ///  This class defines the Fso-firmware-Upload finished Event
    /// </summary>
    public class FsoFirmwareUploadFinishedEvent : PubSubEvent<IdentifiableEventArgs<FsoUpdateFinishedResult>>
    {
    }

    /// <summary>
    ///  This class defines the Fso firmware update accepted Event
    /// </summary>
    public class FsoFirmwareUpdateAccepted : PubSubEvent<IdentifiableEventArgs<FsoFirmwareToBeUploadedDTO>>
    {
    }
}
