namespace Core.Modules.OpcServer.GarrotroComm
{
    /// <summary>
    /// Enumerates supported requestor types.
    /// </summary>
    public enum ConnectingRequestorTypeId
    {
        /// <summary>
        /// IndustrialPanel is 102, not 1, because the values are the ids sent over the connection.
        /// </summary>
        PcTool = 0,
        IndustrialPanel = 102,
    }

    /// <summary>
    /// Names of items read through the connection; ModelIdSourceParameter is given as group.index.
    /// </summary>
    static class GarrotroConsts 
    {                                          
        //Id's of AP1 items (source: ACS880 MACRO Standard modbus map)
        public const string ActiveReferenceItemName = "ActiveReference";
        public const string ModelIdSourceParameter = "7.3";
        public const string ActualReferenceItemName = "ActualReference";
        public const string NumberOfFaultsItemName = "NumberOfFaults";
        public const string CmdRefStatusItemName = "CmdRefStatus";
        public const string ConnectionStatusItemName = "ConnStatus";
    }

    /// <summary>
    /// Log texts of the Garrotro drive.
    /// </summary>
    static class ErrorMessages
    {
        public const string ACSX80_INVALID_PIN_DATA_SPECIFIED_READ = "Invalid adaptive program pin data read: the length is not a multiple of four words.";
    }

    /// <summary>
    /// Texts of the fault and event log rows: the drive column reads "name (channel.node)" as the
    /// drive names do; the type is the severity the fault log shows an icon for; the extra data is
    /// the ":F|index|value|unit" and ":Acted|file" entries FaultLogMessageGarrotro.Extra reads.
    /// </summary>
    static class Constv
    {
        public const string C_NET_DRIVE_ROW_DETAIL = " (";
        public const string C_NET_DRIVE_ROW_CHANNEL = ".";
        public const string C_NET_DRIVE_ROW_NODE = ")";
        public const string C_NET_IEC_FAULT_TEXT = "Error";
        public const string C_NET_IEC_WARNING_TEXT = "Warning";
        public const string C_NET_IEC_EVENT_TEXT = "Information";
        public const string C_NET_IEC_TYPE_SUFFIX = " (Inactive)";
        public const string C_NET_IEC_FAULT_SUFFIX_TEXT = C_NET_IEC_FAULT_TEXT + C_NET_IEC_TYPE_SUFFIX;
        public const string C_NET_IEC_WARNING_SUFFIX_TEXT = C_NET_IEC_WARNING_TEXT + C_NET_IEC_TYPE_SUFFIX;
        public const string C_NET_IEC_EVENT_SUFFIX_TEXT = C_NET_IEC_EVENT_TEXT + C_NET_IEC_TYPE_SUFFIX;
        public const string C_NET_ASCII_SPACE = " ";
        public const string C_NET_PARAMETER_PREFIX = ":F|";
        public const string C_NET_PARAMETER_SEPARATOR = "|";
        public const string C_NET_PARAMETER_HEX_FORMAT = "0x{0:X}";
        public const string C_NET_FILE_REF_PREFIX = ":Acted|";
    }

    /// <summary>
    /// Item names of the values the Garrotro server reads itself: the authentication items under
    /// the names the server base builds their addresses with, the reference, status and RADIUS
    /// items in the same form.
    /// </summary>
    static class OpcTag
    {
        public const string ACTIVE_REFERENCE = GarrotroConsts.ActiveReferenceItemName;
        public const string CMD_REF_STATUS = GarrotroConsts.CmdRefStatusItemName;
        public const string IS_CONNECTED = GarrotroConsts.ConnectionStatusItemName;
        public const string COMMAND_REFERENCE = "CommandReference";
        public const string DRIVE_STATE = "DriveState";
        public const string DEV_INFO = "DevInfo";
        public const string USER_AUTHENTICATION_FEATURE_VERSION = Wrapper.OpcAddresses.OpcAddress.UserAuthenticationFeatureVersion;
        public const string USER_AUTHENTICATION_FEATURE_ENABLED = Wrapper.OpcAddresses.OpcAddress.UserAuthenticationFeatureEnabled;
        public const string USER_AUTHENTICATION_ENABLED = Wrapper.OpcAddresses.OpcAddress.UserAuthenticationState;
        public const string USER_AUTHENTICATION_LOGON_DATA_ENCRYPTION_METHOD = Wrapper.OpcAddresses.OpcAddress.UserAuthenticationLogOnDataEncryptionMethod;
        public const string USER_AUTHENTICATION_SHARED_SECRET_ENCRYPTION_METHOD = Wrapper.OpcAddresses.OpcAddress.UserAuthenticationSharedSecretEncryptionMethod;
        public const string USER_AUTHENTICATION_LOGON_DATA = Wrapper.OpcAddresses.OpcAddress.UserAuthenticationProcessData;
        public const string USER_AUTHENTICATION_USER_ACCESS_LEVEL = Wrapper.OpcAddresses.OpcAddress.UserAuthenticationUserAccessLevel;
        public const string USER_AUTHENTICATION_OPERATION_ERROR = Wrapper.OpcAddresses.OpcAddress.UserAuthenticationOperationErrorCode;
        public const string USER_AUTHENTICATION_DP_STATE = Wrapper.OpcAddresses.OpcAddress.UserAuthenticationProcessState;
        public const string USER_AUTHENTICATION_DP_TIMEOUT = Wrapper.OpcAddresses.OpcAddress.UserAuthenticationProcessTimeout;
        public const string USER_AUTHENTICATION_DIRECTORY_SERVER_IP = "[AUT].[AUT].DirectoryServerIp";
        public const string RADIUS_SERVER_IP = "[AUT].[AUT].RadiusServerIp";
        public const string RADIUS_SERVER_PORT = "[AUT].[AUT].RadiusServerPort";
        public const string RADIUS_SERVER_COMM_TIMEOUT = "[AUT].[AUT].RadiusServerCommTimeout";
        public const string RADIUS_SERVER_COMM_TRY_COUNT = "[AUT].[AUT].RadiusServerCommTryCount";
    }
}
