/*
 * Exposes a core DriveProperties object through the external IDriveProperties interface. Each
 * property reads the wrapped object when it is called, so later changes to that object show
 * through.
 */
using ExternalApi.Enums;
using ExternalApi.Interfaces;

namespace ExternalApi.Proxies.External
{
    internal class ExternalDrivePropertiesProxy : IDriveProperties
    {
        private readonly Core.Lib.BaseClass.DriveProperties _properties;

        /// <summary>
        /// There is no null check, so a null argument is accepted here and fails on the first
        /// property read.
        /// </summary>
        public ExternalDrivePropertiesProxy(Core.Lib.BaseClass.DriveProperties properties)
        {
            _properties = properties;
        }

        public string Address => _properties.Address;

        public uint APEngineVersion => _properties.APEngineVersion;

        public string ChannelAddress => _properties.ChannelAddress;

        public string ControlBoardType => _properties.ControlBoardType;

        public string ControlBoardVersion => _properties.ControlBoardVersion;

        public uint DriveControlProfile => _properties.DriveControlProfile;

        public string DriveModel => _properties.DriveModel;

        public string Kind => _properties.Kind;

        public string LoadingPackageVersion => _properties.LoadingPackageVersion;

        public string ManualIdentifier => _properties.ManualIdentifier;

        /// <summary>
        /// Enum casts convert by underlying number, so the external and core members must share
        /// values or an unnamed value results; SourceType works the same way.
        /// </summary>
        public MemoryChipsetType MemoryChipsetType => (MemoryChipsetType)_properties.MemoryChipsetType;

        public string Name => _properties.Name;

        public uint NumberOfDataloggers => _properties.NumberOfDataloggers;

        public uint NumberOfTrigger => _properties.NumberOfTrigger;

        public string OrginalFileName => _properties.OrginalFileName;

        public string ProductFamily => _properties.ProductFamily;

        public uint SafetyModuleVersion => _properties.SafetyModuleVersion;

        public DataSourceType SourceType => (DataSourceType)_properties.SourceType;

        public string SystemSoftwareVersion => _properties.SystemSoftwareVersion;

        /// <summary>
        /// Lets callers convert with a cast. Null yields null, and each non-null conversion
        /// allocates a new wrapper, so two casts of one object give distinct proxy instances.
        /// </summary>
        public static explicit operator ExternalDrivePropertiesProxy?(Core.Lib.BaseClass.DriveProperties? properties)
        {
            if (properties == null) return null;
            return new ExternalDrivePropertiesProxy(properties);
        }
    }
}
