/*
 * Entity for a row of the Company table that also carries per-company statistics for serialized
 * output; under DataContract only DataMember members are written by DataContractSerializer, so
 * address and contact fields stay out of the contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRAVEVIO.BELVIVAN.FleetManagementDB.Models
{
    [DataContract]
    public class FleetCompany
    {
        public FleetCompany()
        {
        }

        // Primary Key
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string CompanyId { get; set; }

        // General
        public string Guid { get; set; }
        public string Street { get; set; }
        [DataMember]
        public string Name { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        [DataMember]
        public string Country { get; set; }
        public string Region { get; set; }
        public string Headquarter { get; set; }
        public string IndustrySegment { get; set; }
        public string ContactPerson { get; set; }
        public string ContactPhone { get; set; }
        public string ContactEmail { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
        public string Discriminator { get; set; }

        /// <summary>
        /// A company can link to drives through four separate relationships, one collection each;
        /// none is a DataMember, so serialized companies carry no drives.
        /// </summary>
        public ICollection<FleetDrive> EndCustomerDrives { get; set; }
        public ICollection<FleetDrive> FleetDrives1 { get; set; }
        public ICollection<FleetDrive> FleetDrives2 { get; set; }
        public ICollection<FleetDrive> ChannelDrives { get; set; }


        /// <summary>
        /// These counts are left out of the database mapping and default to 0 until code sets them,
        /// so 0 can mean either none or not computed.
        /// </summary>
        [DataMember]
        public int drivesCount { get; set; }
        [DataMember]
        public int sitesCount { get; set; }
        [DataMember]
        public int percentageOfTotal { get; set; }
        [DataMember]
        public int eventsMonthCount { get; set; }
        [DataMember]
        public int eventsTotalCount { get; set; }
    }
}
