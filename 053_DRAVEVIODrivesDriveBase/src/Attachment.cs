/*
 * Wraps a file's raw bytes together with its file name in one data contract, so a file can travel
 * inside a service message as a single value.
 */
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase
{
    [DataContract(Name = "AttachmentContract", Namespace = Constants.ServiceNamespace)]
    public class Attachment
    {
        [DataMember(Name = "FileBytes")]
        public byte[] FileBytes { get; set; }

        [DataMember(Name = "FileName")]
        public string FileName { get; set; }
    }
}
