/*
 * Entity for a person who registered a drive, linked to at most one drive through a nullable key.
 */
using System;

namespace DRAVEVIO.BELVIVAN.FleetManagementDB.Models
{
    public class FleetRegisterer
    {
        // Primary Key
        public int Id { get; set; }

        public string Name { get; set; }
        public string Email { get; set; }

        public string CompanyId { get; set; }

        public Nullable<int> Drive_Id { get; set; }
        /// <summary>
        /// Virtual, so EF can lazy-load it when proxies are enabled, unlike FleetDrive's
        /// navigations.
        /// </summary>
        public virtual FleetDrive FleetDrive { get; set; }
    }
}
