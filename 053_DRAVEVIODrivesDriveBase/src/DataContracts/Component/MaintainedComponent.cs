/*
 * Holds the serializable data contract for one maintained component. It carries its serial number,
 * old serial number and parent serial number, plus its description, material code, action, version
 * and position, all as strings.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase.DataContracts.Component
{
    /// <summary>
    /// Each DataMember Name equals its property name, so the wire names stay fixed if a property is
    /// renamed. IsRequired is left at its default of false, so any member may be missing from a
    /// message and arrive as null.
    /// </summary>
    [DataContract(Name = "MaintainedComponentContract", Namespace = "http://schemas.drivebase.example/2015/10/02/")]
    public class MaintainedComponent
    {
        [DataMember(Name = "SerialNumber")]
        public string SerialNumber { get; set; }

        [DataMember(Name = "OldSerialNumber")]
        public string OldSerialNumber { get; set; }

        [DataMember(Name = "ParentSerialNumber")]
        public string ParentSerialNumber { get; set; }

        [DataMember(Name = "Description")]
        public string Description { get; set; }

        [DataMember(Name = "MaterialCode")]
        public string MaterialCode { get; set; }

        [DataMember(Name = "Action")]
        public string Action { get; set; }

        [DataMember(Name = "Version")]
        public string Version { get; set; }

        [DataMember(Name = "Position")]
        public string Position { get; set; }
    }
}
