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

        /// <summary>
        /// The status of the drive that the request args name; the reply keeps the request's drive.
        /// </summary>
        public ServicePackStatusEventArgs(ServicePackStatus status, DriveEventArgs args)
            : base(args.Name, args.Channel, args.Node)
        {
            _status = status;
        }

        public ServicePackStatus Status { get { return _status; } }
    }
}
