/*
 * Declares the two firmware enums used in the data contracts: the reason for a failure, and an
 * update status of Success or Failure.
 */
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase.DataContracts.Firmware
{
    /// <summary>
    /// An EnumMember without a Value is serialized under its member name, so renaming a member
    /// changes what goes over the wire.
    /// </summary>
    [DataContract(Name = "Reasonontract", Namespace = "http://schemas.drivebase.example/2015/10/02/")]
    public enum Reason
    {
        [EnumMember]
        RecoveryFailed,
        [EnumMember]
        BackupFailed,
        [EnumMember]
        UpdateFailed,
        [EnumMember]
        RestoreFailed,
        [EnumMember]
        ReconnectFailed,
        [EnumMember]
        Unknown
    }

    [DataContract(Name = "Updatestatus", Namespace = "http://schemas.drivebase.example/2015/10/02/")]
    public enum UpdateStatus
    {
        [EnumMember]
        Success,
        [EnumMember]
        Failure
    }
}
