namespace Core.Modules.OpcServer.Wrapper.OpcAddresses 
{
    /// <summary>
    /// Representation of OPC item names.
    /// </summary>
    public static class OpcItemNames 
    {
        /// <summary>
        /// Gets port name.
        /// </summary>
        public const string CommunicationPort = "Communication.Port";
        /// <summary>
        /// Gets restart option name.
        /// </summary>
        public const string CommunicationRestart = "Communication.Restart";
        /// <summary>
        /// Gets URL option name.
        /// </summary>
        public const string CommunicationURL = "Communication.URL";
        /// <summary>
        /// Gets device name option name.
        /// </summary>
        public const string DeviceName = "Properties.Name";
        /// <summary>
        /// Gets last fault time option name.
        /// </summary>
        public const string LastFaultTime = "FL.L00.Time";
        /// <summary>
        /// Gets last warning time option name.
        /// </summary>
        public const string LastWarningTime = "EL.L00.Time";
        /// <summary>
        /// Get kind of device option name.
        /// </summary>
        public const string PropertiesKind = "Properties.Kind";
        /// <summary>
        /// Gets status option name.
        /// </summary>
        public const string Status = "Status";
        /// <summary>
        /// Gets status reference option name.
        /// </summary>
        public const string StatusReference = "Status.Reference";
        /// <summary>
        /// Gets status reference active option name.
        /// </summary>
        public const string StatusReferenceActive = "Status.Reference.Active";
        /// <summary>
        /// Gets status system connected option name.
        /// </summary>
        public const string StatusSystemConnected = "Status.System.Connected";
        /// <summary>
        /// Gets status system notification option name.
        /// </summary>
        public const string StatusSystemNotification = "Status.System.Notification";
        /// <summary>
        /// Gets time option name.
        /// </summary>
        public const string Time = "Time";

        /// <summary>
        /// Gets info item prefix.
        /// </summary>
        public const string InfoItemPrefix = "Info.";
        /// <summary>
        /// Gets reopen drive configuration file item name.
        /// </summary>
        public const string ControlReopenDCP = "Control.ReopenDCP";
        /// <summary>
        /// Gets handshake identifier item name.
        /// </summary>
        public const string HandshakeId = "Handshake.Id";
        /// <summary>
        /// Gets handshake version item name.
        /// </summary>
        public const string HandshakeVersion = "Handshake.Version";
    }
}
