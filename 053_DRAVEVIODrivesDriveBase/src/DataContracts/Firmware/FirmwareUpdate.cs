/*
 * Carries the outcome of one firmware update as a WCF data contract: the versions before and
 * after, the package used, and whether the update was critical or rolled back. On failure it also
 * carries a reason, a text and an attachment.
 */
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase.DataContracts.Firmware
{
    [DataContract(Namespace = "http://schemas.drivebase.example/2015/10/02/", Name = "FirmwareContract")]
    public class FirmwareUpdate
    {
        /// <summary>
        /// Status is a non-nullable enum, so a message without it yields the enum's default value
        /// rather than null.
        /// </summary>
        [DataMember(Name = "Status", IsRequired = false)]
        public UpdateStatus Status { get; set; }
        [DataMember(Name = "OriginalVersion", IsRequired = false)]
        public string OriginalVersion { get; set; }
        [DataMember(Name = "UpdatedVersion", IsRequired = false)]
        public string UpdatedVersion { get; set; }
        [DataMember(Name = "LoadingPackageName", IsRequired = false)]
        public string LoadingPackageName { get; set; }
        [DataMember(Name = "CriticalFirmwareUpdate", IsRequired = false)]
        public bool CriticalFirmwareUpdate { get; set; }
        [DataMember(Name = "RollbackToOriginal", IsRequired = false)]
        public bool RollbackToOriginal { get; set; }
        /// <summary>
        /// Nullable, unlike Status, so a missing reason stays null instead of reading as the enum's
        /// default value.
        /// </summary>
        [DataMember(Name = "FailureReason", IsRequired = false)]
        public Reason? FailureReason { get; set; }
        [DataMember(Name = "FailureDescription", IsRequired = false)]
        public string FailureDescription { get; set; }
        [DataMember(Name = "Attachment", IsRequired = false)]
        public Attachment Attachment { get; set; }        
    }
}
