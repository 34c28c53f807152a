/*
 * Carries a DriveAccessibility value for one drive channel and node.
 */
namespace Dravevio.NextGenAP.Core.Messages.DriveConnection
{
    using global::Core.Lib.BaseClass;

    public class DriveWritingLockMessage : BaseDriveConnectionMessage
    {
        public DriveWritingLockMessage(int channel, int driveNode, DriveAccessibility accessibility) : base(channel, driveNode)
        {
            this.accessibility = accessibility;
        }

        /// <summary>
        /// Being readonly and exposed only through a getter, this value cannot change after
        /// construction, unlike the base class's public Channel and DriveNode fields.
        /// </summary>
        private readonly DriveAccessibility accessibility;

        public DriveAccessibility Accessibility => this.accessibility;
    }
}
