/*
 * Holds a drive's channel, name and node as plain read-write properties with no validation, marked
 * serializable so whole instances can be saved and restored.
 */
using System;

namespace Dravevio.NextGenAP.ComposerModule.Pro
{
    [Serializable]
    public class NextGenApViewModule
    {
        private int driveChannel;
        private string driveName;
        private int driveNode;

        public int DriveChannel
        {
            get { return driveChannel; }
            set { driveChannel = value; }
        }
        public string DriveName
        {
            get { return driveName; }
            set { driveName = value; }
        }
        public int DriveNode
        {
            get { return driveNode; }
            set { driveNode = value; }
        }
    }
}
