namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection
{
    /// <summary>The drive a program is written for and read from, and what the editor knows of it.</summary>
    public class DriveSettings
    {
        public int Channel { get; set; }

        public int DriveNode { get; set; }

        public string DriveName { get; set; }

        public string DriveType { get; set; }

        public string DriveId { get; set; }

        public string DeviceId { get; set; }

        public int ControlModuleLogicalAddress { get; set; }

        public int DriveLogicalAddress { get; set; }

        public bool IsConnected { get; set; }

        public bool IsDriveConnected { get; set; }

        public bool IsOffline { get; set; }

        public bool IsSimulation { get; set; }

        public bool IsDefault { get; set; }

        public bool CanReadSequenceProgram { get; set; }

        public bool CheckWhatsNewScreen { get; set; }

        public string OpType { get; set; }

        public System.Version FirmwareVersion { get; set; }

        public uint EngineVersion { get; set; }

        public uint ProgramVersion { get; set; }

        public uint BlockLibVersion { get; set; }

        public string ApFileId { get; set; }

        public string ApBlockFileId { get; set; }

        public uint ApFileVersion { get; set; }

        public uint ApFileFormat { get; set; }

        public int BackupStatus { get; set; }

        public int BackupOperationMode { get; set; }
    }
}
