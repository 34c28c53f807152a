namespace Dravevio.NextGenAP.Core.Messages.DriveConnection
{
    /// <summary>A drive has been disconnected.</summary>
    public class DriveDisconnectedMessage : BaseDriveConnectionMessage
    {
        public DriveDisconnectedMessage(int channel, int driveNode) : base(channel, driveNode)
        {
        }
    }

    /// <summary>The connected drive has no adaptive program engine the editor supports.</summary>
    public class UnsupportedDriveMessage : BaseDriveConnectionMessage
    {
        public UnsupportedDriveMessage(int channel, int driveNode) : base(channel, driveNode)
        {
        }
    }
}

namespace Dravevio.NextGenAP.Core.Messages.DriveConnection
{
    using global::Core.Lib.BaseClass;

    /// <summary>A drive with an adaptive program engine has been connected.</summary>
    public class DriveConnectedMessage : BaseDriveConnectionMessage
    {
        public DriveConnectedMessage(string driveName, int channel, int driveNode, uint apEngineVersion, uint? blockLibVersion, bool isDemo) : base(channel, driveNode)
        {
            DriveName = driveName;
            ApEngineVersion = apEngineVersion;
            BlockLibVersion = blockLibVersion;
            IsDemo = isDemo;
        }

        public string DriveName { get; }

        public uint ApEngineVersion { get; }

        /// <summary>The engine version the drive's program is written for.</summary>
        public uint ProgramVersion => ApEngineVersion;

        public uint? BlockLibVersion { get; }

        public bool IsDemo { get; }

        public DriveProperties DriveProperties { get; set; }

        public string Mode { get; set; }

        public string DriveType { get; set; }
    }
}
