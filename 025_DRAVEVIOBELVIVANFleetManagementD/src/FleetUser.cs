/*
 * Data-contract types with no DbSet in the context; CustomerTree and ProductTree are roots of
 * recursive trees whose nodes hold child groups and FleetDrive lists, with counts set by whatever
 * builds the tree.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace DRAVEVIO.BELVIVAN.FleetManagementDB.Models
{
    /// <summary>
    /// Location summary with the same four contract fields as FleetSite, without the site's other
    /// data.
    /// </summary>
    [DataContract]
    public class FleetLocation
    {
        [DataMember]
        public string EndCustomerId { get; set; }
        [DataMember]
        public string City { get; set; }
        [DataMember]
        public int LocationId { get; set; }
        [DataMember]
        public int drivesCount { get; set; }
    }

    /// <summary>
    /// Holds only name and email, so an event serializes no other user data.
    /// </summary>
    [DataContract]

    public class FleetUser
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Email { get; set; }
    }

    [DataContract]
    public class CustomerTree
    {

        [DataMember]

        public List<CustomerGroup> customerGroups { get; set; }
        [DataMember]
        public int groupsCount { get; set; }
        [DataMember]
        public int totalDrivesCount { get; set; }
    }

    [DataContract]
    public class CustomerGroup
    {


        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string ID { get; set; }
        [DataMember]
        public int drivesCount { get; set; }
        /// <summary>
        /// sites holds child CustomerGroup nodes, so depth is unbounded; subGroupsCount and
        /// drivesCount are plain ints that do not follow sites.Count or drives.Count and must be
        /// set alongside them.
        /// </summary>
        [DataMember]
        public List<CustomerGroup> sites { get; set; }
        [DataMember]
        public List<FleetDrive> drives { get; set; }

        [DataMember]
        public int subGroupsCount { get; set; }

    }

    [DataContract]
    public class ProductTree
    {
        
        [DataMember]
        public List<Group> ProductGroups { get; set; }
        [DataMember]
        public int groupsCount { get; set; }
        [DataMember]
        public int totalDrivesCount { get; set; }
    }

    [DataContract]
    public class Group
    {


        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public int drivesCount { get; set; }
        /// <summary>
        /// Same shape as CustomerGroup; its drives serialize with FleetDrive's DataMember subset
        /// only.
        /// </summary>
        [DataMember]
        public List<Group> subGroups { get; set; }
        [DataMember]
        public int subGroupsCount { get; set; }
        [DataMember]
        public List<FleetDrive> drives { get; set; }
    }
}
