/*
 * Describes a drive package and the file it ships with as two WCF data contracts. PackageDetails
 * points to one PackageFile, whose Bytes hold the whole file inline in the message.
 */
using System;
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase.DataContracts.Package
{
    [DataContract(Namespace = "http://schemas.drivebase.example/2015/10/02/", Name = "PackageDetails")]
    public class PackageDetails
    {
        /// <summary>
        /// An int, so an absent Version deserializes to 0, not null.
        /// </summary>
        [DataMember(Name = "Version", IsRequired= false)]
        public int Version { get; set; }
        [DataMember(Name = "ControlBoardSerialNumber", IsRequired = false)]
        public string ControlBoardSerialNumber { get; set; }
        [DataMember(Name = "PowerUnitSerialNumber", IsRequired = false)]
        public string PowerUnitSerialNumber { get; set; }
        [DataMember(Name = "MemoryStickSerialNumber", IsRequired = false)]
        public string MemoryStickSerialNumber { get; set; }
        [DataMember(Name = "FirmwareName", IsRequired = false)]
        public string FirmwareName { get; set; }
        [DataMember(Name = "ProductLoadingPackage", IsRequired = false)]
        public string ProductLoadingPackage { get; set; }
        [DataMember(Name = "SupportBackupDescription", IsRequired = false)]
        public string SupportBackupDescription { get; set; }
        [DataMember(Name = "File", IsRequired = false)]
        public PackageFile File { get; set; }
        [DataMember(Name = "PackageType", IsRequired = false)]
        public PackageType PackageType { get; set; }
    }

    [DataContract(Namespace = "http://schemas.drivebase.example/2015/10/02/", Name = "PackageFile")]
    public class PackageFile
    {
        [DataMember(Name = "Name", IsRequired = false)]
        public string Name { get; set; }
        /// <summary>
        /// DataContractSerializer writes a byte array as base64 text, so the message grows by about
        /// a third over the raw file size; for example, 3 MB of file becomes about 4 MB of text.
        /// </summary>
        [DataMember(Name = "Bytes", IsRequired = false)]
        public byte[] Bytes { get; set; }
        /// <summary>
        /// Only carried here; nothing in this class computes it or compares it against Bytes.
        /// </summary>
        [DataMember(Name = "Md5Checksum", IsRequired = false)]
        public string Md5Checksum { get; set; }
       
    }
}
