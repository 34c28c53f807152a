namespace Core.Fb14Reporting.Model
{
    /// <summary>
    /// Represents base firmware update report structure.
    /// Used for Information collecting during firmware update.
    /// </summary>
    public class FirmwareUpdateReport
    {
        public bool CriticalFirmwareUpdate { get; set; } = false;
        public string FailureDescription { get; set; }
        /// <summary>
        /// Starts as an empty Reason so readers need no null check before the update fails.
        /// </summary>
        public Reason FailureReason { get; set; } = new Reason();
        /// <summary>
        /// Defaults to "From Memory" so a report created without a package file still names its
        /// source.
        /// </summary>
        public string LoadingPackageName { get; set; } = "From Memory";
        public string OriginalVersion { get; set; }
        public string SerialNumber { get; set; }
        public bool Succeeded { get; set; }
        public string UpdatedVersion { get; set; }
    }
}
