/*
 * Entity for one drive, combining stored product, lifecycle, warranty and registration data with
 * status flags, nullable foreign keys to companies and a site, and extra values for serialized
 * output. Only DataMember properties are serialized, so flags such as Alert or Bookmarked and all
 * navigation properties never appear in the contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRAVEVIO.BELVIVAN.FleetManagementDB.Models
{
    [DataContract]
    public class FleetDrive
    {
        public FleetDrive()
        {
        }

        // Primary Key
        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string CompanyId { get; set; }
        public string CompanyCountry { get; set; }
        public string UserRole { get; set; }
        [DataMember]
        public string SerialNumber { get; set; }
        
        /// <summary>
        /// Only this and RegistrationDate are real dates; the other date-like members are strings,
        /// so comparing or ordering them needs parsing and their format is not enforced here.
        /// </summary>
        public DateTime? CalculationDataUpdated { get; set; }

        [DataMember]
        public string ProductGroup { get; set; }
        [DataMember]
        public string ProductGroupDescription { get; set; }

        public string CID { get; set; }

        [DataMember]
        public string ShortTypeCode { get; set; }

        [DataMember]
        public string LongTypeCode { get; set; }

        [DataMember]
        public string LifeCyclePhase { get; set; }
        public string LifeCycleEnd { get; set; }
        public string RegStatus { get; set; }
        public bool AllowRegistration { get; set; }
        public string WarrantyEnd { get; set; }
        public string WarrantyStatus { get; set; }
        [DataMember]
        public string DeliveryDate { get; set; }
        [DataMember]
        public string StartupDate { get; set; }
        [DataMember]
        public string ManufacturingDate { get; set; }

        /// <summary>
        /// Status members come in groups of a flag, a text and a day count; the ints default to 0
        /// when unset, so test the flag before reading a count as zero days.
        /// </summary>
        public bool WarrantyExpiring { get; set; }
        public string WarrantyExpiringText { get; set; }
        public int DaysToWarrantyExpiring { get; set; }

        [DataMember]
        public bool UpcomingMaintenance { get; set; }
        [DataMember]
        public string UpcomingMaintenanceText { get; set; }
        [DataMember]
        public int DaysToUpcomingMaintenance { get; set; }

        public bool GoingToLimited { get; set; }
        public string GoingToLimitedText { get; set; }
        public int DaysToLimited { get; set; }

        public bool GoingToObsolete { get; set; }
        public string GoingToObsoleteText { get; set; }
        public int DaysToObsolete { get; set; }

        /// <summary>
        /// Overdue groups carry both a days-from and a days-to count, and this class does not keep
        /// them consistent with each other or with the flag.
        /// </summary>
        public bool WarrantyExpiringOverdue { get; set; }
        public string WarrantyExpiringOverdueText { get; set; }
        public int DaysFromWarrantyExpiringOverdue { get; set; }
        public int DaysToWarrantyExpiringOverdue { get; set; }

        public bool MaintenanceOverdue { get; set; }
        public string MaintenanceOverdueText { get; set; }
        public int DaysFromMaintenanceOverdue { get; set; }
        public int DaysToMaintenanceOverdue { get; set; }

        public bool Alert { get; set; }
        public string AlertText { get; set; }
        public int DaysFromAlert { get; set; }

        public bool RecentActivity { get; set; }
        [DataMember]
        public string RecentActivityText { get; set; }
        [DataMember]
        public int DaysFromRecentActivity { get; set; }

        public bool Bookmarked { get; set; }
        [DataMember]
        public string NextServiceDate { get; set; }
        [DataMember]
        public string NextServiceType { get; set; }
        public string DriveLevel { get; set; }
        public string TopLevelSerialNumber { get; set; }

        [DataMember]
        public string ApplicationCode { get; set; }
        [DataMember]
        public string ApplicationDescription { get; set; }

        public string SalesOrder { get; set; }
        public string SalesOrderItem { get; set; }

        [DataMember]
        public string NameGivenByCustomer { get; set; }
        public DateTime? RegistrationDate { get; set; }
        public string RegistrationDevice { get; set; }
        
        [DataMember]
        public string CurrentLifecycle { get; set; }
        public string CurrentLifecycleYear { get; set; }
        
        public string NextLifecycle { get; set; }
        public string NextLifecycleYear { get; set; }

        /// <summary>
        /// Nullable keys let a drive exist without any of these related companies or a site.
        /// </summary>
        [DataMember]
        public int? EndCustomer_Id { get; set; }
        [DataMember]
        public int? Site_LocationId { get; set; }
        public int? SoldToCustomer_Id { get; set; }
        public int? ShipToCustomer_Id { get; set; }
        public int? Channel_Id { get; set; }

        /// <summary>
        /// These references are not virtual, so EF does not lazy-load them; they stay null unless
        /// loaded with Include or already tracked in the same context.
        /// </summary>
        public FleetCompany EndCustomer { get; set; }
        public FleetCompany FleetCompany1 { get; set; }
        public FleetCompany FleetCompany2 { get; set; }
        public FleetCompany Channel { get; set; }
        public FleetSite FleetSite { get; set; }
        /// <summary>
        /// Not lazy-loaded either and, unlike FleetSite.FleetDrives, not set by the constructor, so
        /// it can be null.
        /// </summary>
        public ICollection<FleetRegisterer> FleetRegisterers { get; set; }


        /// <summary>
        /// Age is nullable while the month counts are plain ints, so only Age can signal a missing
        /// value; nothing here derives the month counts from the matching day counts.
        /// </summary>
        [DataMember]
        public int? Age { get; set; }
        [DataMember]
        public string City { get; set; }
        [DataMember]
        public int MonthsToWarrantyExpire { get; set; }
        [DataMember]
        public int MonthsFromRecentActivity { get; set; }
        [DataMember]
        public int MonthsToUpcomingMaintenance { get; set; }
        /// <summary>
        /// Plain strings for the end customer's name and id; they are serialized while the
        /// EndCustomer reference is not, and nothing here keeps them in step with it.
        /// </summary>
        [DataMember]
        public string endCustomerName { get; set; }
        [DataMember]
        public string endCustomerCompanyID { get; set; }
        /// <summary>
        /// regMonth and regYear are ints separate from RegistrationDate; they default to 0 and are
        /// not computed from it in this class.
        /// </summary>
        [DataMember]
        public int regMonth { get; set; }
        [DataMember]
        public int regYear { get; set; }


    }
}
