using ExternalApi.Enums;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Read-only description of a drive's hardware and software. SourceType tells whether the data
    /// came from a file, an online drive, an offline drive or a virtual drive.
    /// </summary>
    public interface IDriveProperties
    {
        /// <summary>
        /// The drive address
        /// </summary>
        string Address { get; }

        uint APEngineVersion { get; }

        string ChannelAddress { get; }

        string ControlBoardType { get; }

        string ControlBoardVersion { get; }

        /// <summary>
        /// Gets the drive control profile.
        /// </summary>
        /// <value>The drive control profile.</value>
        uint DriveControlProfile { get; }

        string DriveModel { get; }

        string Kind { get; }

        string LoadingPackageVersion { get; }

        /// <summary>
        /// The manual identifier
        /// </summary>
        string ManualIdentifier { get; }

        MemoryChipsetType MemoryChipsetType { get; }

        string Name { get; }

        /// <summary>
        /// The number of available data loggers
        /// </summary>
        uint NumberOfDataloggers { get; }

        uint NumberOfTrigger { get; }

        /// <summary>
        /// The member keeps its spelling (OrginalFileName). Renaming it breaks every implementer
        /// and caller.
        /// </summary>
        string OrginalFileName { get; }

        /// <summary>
        /// The product family, for example ACS850, irrespectively of the editor
        /// </summary>
        string ProductFamily { get; }

        uint SafetyModuleVersion { get; }

        /// <summary>
        /// PVT of the source the drive model loaded from (file, drive, offline drive)
        /// </summary>
        DataSourceType SourceType { get; }

        string SystemSoftwareVersion { get; }
    }
}
