/*
 * Serializable record of a drive report event with dates, type codes and nested company, engineer
 * and site objects; every property is a DataMember, so nested objects are written with their own
 * DataMember subsets.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DRAVEVIO.BELVIVAN.FleetManagementDB.Models
{
    [DataContract]
    public class FleetEvent
    {
        // Primary Key
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string ReportType { get; set; }
        [DataMember]
        public string EventType { get; set; }
        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public string TypeCode { get; set; }

        [DataMember]
        public DateTime? ReportingDate { get; set; }

        [DataMember]
        public DateTime? CommissioningDate { get; set; }

        [DataMember]
        public string ApplicationType { get; set; }

        /// <summary>
        /// The nested FleetCompany is serialized with only its contract members, such as Id, Name
        /// and the counts, never its drive collections.
        /// </summary>
        [DataMember]
        public FleetCompany ServiceProvider { get; set; }

        [DataMember]
        public FleetUser FieldServiceEngineer { get; set; }

        [DataMember]
        public FleetCompany EndCustomer { get; set; }

        [DataMember]
        public FleetSite Site { get; set; }

        [DataMember]
        public string POLReference { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public int? ReportId { get; set; }

        [DataMember]
        public DateTime? Created { get; set; }

        /// <summary>
        /// DataContractSerializer ignores MaxLength; these limits apply only where annotation-based
        /// validation runs, such as EF validation on save for a mapped type.
        /// </summary>
        [DataMember]
        [MaxLength(1000)]
        public string Description { get; set; }

        [DataMember]
        [MaxLength(255)]
        public string Source { get; set; }
    }
}
