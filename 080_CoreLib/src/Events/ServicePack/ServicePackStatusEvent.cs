using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Lib.Events.ServicePack
{
    /// <summary>
    /// Published with ServicePackStatusEventArgs, which adds a read-only Status to the drive
    /// arguments.
    /// </summary>
    public class ServicePackStatusEvent : PubSubEvent<ServicePackStatusEventArgs>
    {

    }

    public class ServicePackStatusEventArgs : DriveEventArgs
    {
        private readonly ServicePackStatus _status;

        public ServicePackStatus Status { get { return _status; } }
    }
}
