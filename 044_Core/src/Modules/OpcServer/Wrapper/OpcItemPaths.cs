/*
 * Collects OPC item path pieces in three classes: one bare register path of the access-level
 * group, attribute suffixes that start with a slash, and plain identifiers of trigger and reboot
 * items. Tokens.Parameter is a property, not a const, so it reads
 * OpcParameterAddress.ParameterItemNamePrefix on each access.
 */
namespace Core.Modules.OpcServer.Wrapper
{
    // Item paths the OPC server reads and writes. Their names are not in the tree; they follow the
    // member names: the register paths as in OpcAddressFactory, the attributes beside an item in
    // the form of the /ENUM, /VALUES and /USERMAP attributes the item attribute reader reads.

    internal static class ApplicationConst
    {
        /// <summary>
        /// This path has the same Register.AccessLevel. prefix as the addresses built in
        /// OpcAddressFactory, but carries no channel or node.
        /// </summary>
        public const string OpcPathRegisterAccessLevel_SHARED_DATA = "Register.AccessLevel.SHARED_DATA";
    }

    internal static class Tokens
    {
        /// <summary>
        /// Because its value comes from another type's member, it cannot be used where C# needs a
        /// constant, such as a switch case label.
        /// </summary>
        public static string Parameter => OpcParameterAddress.ParameterItemNamePrefix;
        /// <summary>
        /// Each token begins with its own slash and is appended right after an item path, for
        /// example an item path followed by /UNIT.
        /// </summary>
        public const string DisplayFormat = "/FORMAT";
        public const string Unit = "/UNIT";
        public const string Default = "/DEFAULT";
        public const string DataType = "/TYPE";
        public const string Info = "/INFO";
        public const string EdsType = "/EDSTYPE";
        public const string Description = "/DESCRIPTION";
    }

    internal static class OpcConstants
    {
        /// <summary>
        /// Each value is the constant's name without the OID suffix; for example, RebootOID is
        /// Reboot, and TriggerBasePath, which has no suffix, is its own name.
        /// </summary>
        public const string RebootOID = "Reboot";
        public const string TriggerBasePath = "TriggerBasePath";
        public const string TriggerCalibrationStatusOID = "TriggerCalibrationStatus";
        public const string TriggerClearStabilityTimeOID = "TriggerClearStabilityTime";
        public const string TriggerDelayOID = "TriggerDelay";
        public const string TriggerDeviceFaultOID = "TriggerDeviceFault";
        public const string TriggerEdsDelayTimeOID = "TriggerEdsDelayTime";
        public const string TriggerForceFaultOID = "TriggerForceFault";
        /// <summary>
        /// The two names differ only by Base, so a prefix test for TriggerMonitoredParameter
        /// matches both.
        /// </summary>
        public const string TriggerMonitoredParameterBaseOID = "TriggerMonitoredParameterBase";
        public const string TriggerMonitoredParameterOID = "TriggerMonitoredParameter";
        public const string TriggerOverrideSupervisoryStatusOID = "TriggerOverrideSupervisoryStatus";
        /// <summary>
        /// Protection and WorkingOptions come in three matching pairs: ActiveVoltageControl, Bypass
        /// and TemperatureControl.
        /// </summary>
        public const string TriggerProtectionActiveVoltageControlOID = "TriggerProtectionActiveVoltageControl";
        public const string TriggerProtectionBypassOID = "TriggerProtectionBypass";
        public const string TriggerProtectionTemperatureControlOID = "TriggerProtectionTemperatureControl";
        public const string TriggerStabilityTimeOID = "TriggerStabilityTime";
        public const string TriggerSuperivisedStatusOID = "TriggerSuperivisedStatus";
        public const string TriggerWorkingOptionsActiveVoltageControlOID = "TriggerWorkingOptionsActiveVoltageControl";
        public const string TriggerWorkingOptionsBypassOID = "TriggerWorkingOptionsBypass";
        public const string TriggerWorkingOptionsTemperatureControlOID = "TriggerWorkingOptionsTemperatureControl";
    }
}
