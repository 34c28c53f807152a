/*
 * Abstract base that keeps the drive parameters and device drive given at construction, plus a
 * channel that can be set later. Subclasses can override each accessor and read the parameters
 * through the protected property.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    using Core.Lib.Interface;

    public abstract class Board
    {
        private readonly IDriveParameters driveParameters;
        private IChannelInfo channel;
        private IDeviceDrive drive;

        public Board(IDriveParameters parameters, IDeviceDrive drive)
        {
            this.driveParameters = parameters;
            this.Drive = drive;
        }

        public virtual IChannelInfo Channel
        {
            get { return this.channel; }
            set
            {
                // The value is stored as given, null included, with no check or notification.
                this.channel = value;
            }
        }

        public virtual IDeviceDrive Drive
        {
            get { return this.drive; }
            // Only the constructor assigns this, so the drive stays fixed for the object's
            // lifetime.
            private set { this.drive = value; }
        }

        protected virtual IDriveParameters Parameters
        {
            get { return this.driveParameters; }
        }
    }
}
