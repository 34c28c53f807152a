/*
 * Defines the wire shape of one drive component for WCF's DataContractSerializer. Every member is
 * an optional string, so an element left out of a message deserializes to null. Values that look
 * numeric, such as Quantity, Version or Position, travel as text that callers must parse
 * themselves.
 */
using System;
using System.Runtime.Serialization;
using DRAVEVIO.Drives.DriveBase.DataContracts;

namespace DRAVEVIO.Drives.DriveBase.DataContracts.Component
{
    /// <summary>
    /// The Namespace and Name here fix the XML identity, not the class name. Changing either stops
    /// existing clients from matching the contract, while renaming the class does not.
    /// </summary>
    [DataContract(Namespace = "http://schemas.drivebase.example/2015/10/02/", Name = "ComponentContract")]
    public class Component
    {
        [DataMember(Name = "SerialNumber", IsRequired = false)]
        public string SerialNumber { get; set; }
        [DataMember(Name = "OriginalSerialNumber", IsRequired = false)]
        public string OriginalSerialNumber { get; set; }
        [DataMember(Name = "OldSerialNumber", IsRequired = false)]
        public string OldSerialNumber { get; set; }
        [DataMember(Name = "ParentSerialNumber", IsRequired = false)]
        public string ParentSerialNumber { get; set; }
        [DataMember(Name = "Description", IsRequired = false)]
        public string Description { get; set; }
        [DataMember(Name = "DescriptionAr", IsRequired = false)]
        public string DescriptionAr { get; set; }
        [DataMember(Name = "DescriptionLt", IsRequired = false)]
        public string DescriptionLt { get; set; }
        [DataMember(Name = "DriveLevel", IsRequired = false)]
        public string DriveLevel { get; set; }
        [DataMember(Name = "MaterialCode", IsRequired = false)]
        public string MaterialCode { get; set; }
        [DataMember(Name = "PartNumber", IsRequired = false)]
        public string PartNumber { get; set; }
        /// <summary>
        /// Kept as a string, so no range or number check happens when a message is read; "5" and
        /// "five" both deserialize.
        /// </summary>
        [DataMember(Name = "Quantity", IsRequired = false)]
        public string Quantity { get; set; }
        [DataMember(Name = "Action", IsRequired = false)]
        public string Action { get; set; }
        [DataMember(Name = "Source", IsRequired = false)]
        public string Source { get; set; }
        [DataMember(Name = "Version", IsRequired = false)]
        public string Version { get; set; }
        [DataMember(Name = "Position", IsRequired = false)]
        public string Position { get; set; }
    }
}
