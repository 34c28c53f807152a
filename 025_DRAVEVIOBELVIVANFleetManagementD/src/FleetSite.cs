/*
 * Entity for a customer site keyed by the int LocationId, holding address, contact and coordinate
 * text plus the drives located there; only LocationId, ID, EndCustomerId, Name, City and
 * drivesCount are serialized.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRAVEVIO.BELVIVAN.FleetManagementDB.Models
{
    [DataContract]
    public class FleetSite
    {
        public FleetSite()
        {
            // Starting with an empty list lets code add drives to a new site without a null check,
            // though the setter can still replace it with null.
            this.FleetDrives = new List<FleetDrive>();
        }
        // Primary Key
        [DataMember]
        public int LocationId { get; set; }

        /// <summary>
        /// String identifier separate from the int key LocationId; nothing here ties the two
        /// together.
        /// </summary>
        [DataMember]
        public string ID
        {
            get;
            set;
        }
        [DataMember]
        public string EndCustomerId { get; set; }

        public string ServISID { get; set; }

        // General
        [DataMember]
        public string Name { get; set; }

        public string OperatorGUID { get; set; }
        public string SiteType { get; set; }
        public string Description { get; set; }
        public string StreetAddress { get; set; }

        [DataMember]
        public string City { get; set; }
        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string Region { get; set; }
        public string Country { get; set; }
        public string ContactId { get; set; }
        public string ContactPerson { get; set; }
        public string ContactPhone { get; set; }
        public string ContactEmail { get; set; }

        // Location
        public string CoordinateLatitude { get; set; }
        public string CoordinateLongitude { get; set; }

        public ICollection<FleetDrive> FleetDrives { get; set; }

        [DataMember]
        public int drivesCount { get; set; }


    }
}
