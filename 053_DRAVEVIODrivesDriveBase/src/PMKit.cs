using System;
using System.Runtime.Serialization;

namespace DRAVEVIO.Drives.DriveBase
{
    /// <summary>
    /// Name, Namespace and each DataMember name fix what clients see on the wire. C# names can
    /// change freely, but changing these strings changes the contract.
    /// </summary>
    [DataContract(Name = "PMKitContract", Namespace = "http://schemas.drivebase.dravevio.com/2015/10/02/")]
    public class PMKit
    {
        /// <summary>
        /// The kit type of the maintenance task.
        /// </summary>
        [DataMember(Name = "Type")]
        public string Type { get; set; }

        /// <summary>
        /// The material code of the maintenance task.
        /// </summary>
        [DataMember(Name = "MaterialCode")]
        public string MaterialCode { get; set; }

        /// <summary>
        /// The estimated hours of the maintenance task.
        /// </summary>
        [DataMember(Name = "EstimatedHours")]
        public decimal EstimatedHours { get; set; }

        /// <summary>
        /// The description of the maintenance task.
        /// </summary>
        [DataMember(Name = "Description")]
        public string Description { get; set; }

        /// <summary>
        /// The quantity of the maintenance task.
        /// </summary>
        [DataMember(Name = "Pieces")]
        public int Pieces { get; set; }
}
}
