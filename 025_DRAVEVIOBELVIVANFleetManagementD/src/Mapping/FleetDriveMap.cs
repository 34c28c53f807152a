/*
 * Configures how Entity Framework maps the drive entity onto the Drive table. It sets Id as the
 * primary key, limits the length of four columns, names each listed property's column explicitly,
 * and keeps seven in-memory properties out of the model. It then links each drive optionally to an
 * end customer, two company-side navigations, a channel and a site. The foreign key columns named
 * in the mapping list are the same ones the relationship section uses, so the two must change
 * together.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DRAVEVIO.BELVIVAN.FleetManagementDB.Models;

namespace DRAVEVIO.BELVIVAN.FleetManagementDB.Models.Mapping
{
    /// <summary>
    /// These settings apply only when an instance is added to the model builder's configurations
    /// while the model is being created. The database schema must match them.
    /// </summary>
    public class FleetDriveMap : EntityTypeConfiguration<FleetDrive>
    {
        public FleetDriveMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.CompanyId)
                .HasMaxLength(15);

            // The limit becomes part of the column definition: LongTypeCode is declared with room
            // for up to 250 characters.
            this.Property(t => t.LongTypeCode)
                .HasMaxLength(250);

            // HasMaxLength exists only for string and binary property configurations. So
            // StartupDate is held as one of those, up to 50 long, and not as a date type.
            this.Property(t => t.StartupDate)
                .HasMaxLength(50);

            // City is also mapped to a column of the same name further down. This limit applies to
            // that same column.
            this.Property(t => t.City)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("Drive");
            // Each column name below equals its property name, which is also EF's default. The
            // explicit calls pin the names, so renaming a property in code does not silently
            // change the column it reads and writes.
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.CompanyId).HasColumnName("CompanyId");
            this.Property(t => t.CompanyCountry).HasColumnName("CompanyCountry");
            this.Property(t => t.UserRole).HasColumnName("UserRole");
            this.Property(t => t.SerialNumber).HasColumnName("SerialNumber");
            this.Property(t => t.CalculationDataUpdated).HasColumnName("CalculationDataUpdated");
            this.Property(t => t.ProductGroup).HasColumnName("ProductGroup");
            this.Property(t => t.ProductGroupDescription).HasColumnName("ProductGroupDescription");
            this.Property(t => t.CID).HasColumnName("CID");
            this.Property(t => t.ShortTypeCode).HasColumnName("ShortTypeCode");
            this.Property(t => t.LongTypeCode).HasColumnName("LongTypeCode");
            this.Property(t => t.LifeCyclePhase).HasColumnName("LifeCyclePhase");
            this.Property(t => t.LifeCycleEnd).HasColumnName("LifeCycleEnd");
            this.Property(t => t.RegStatus).HasColumnName("RegStatus");
            this.Property(t => t.AllowRegistration).HasColumnName("AllowRegistration");
            this.Property(t => t.WarrantyEnd).HasColumnName("WarrantyEnd");
            this.Property(t => t.WarrantyStatus).HasColumnName("WarrantyStatus");
            this.Property(t => t.DeliveryDate).HasColumnName("DeliveryDate");
            this.Property(t => t.StartupDate).HasColumnName("StartupDate");
            this.Property(t => t.ManufacturingDate).HasColumnName("ManufacturingDate");
            this.Property(t => t.WarrantyExpiring).HasColumnName("WarrantyExpiring");
            this.Property(t => t.WarrantyExpiringText).HasColumnName("WarrantyExpiringText");
            this.Property(t => t.DaysToWarrantyExpiring).HasColumnName("DaysToWarrantyExpiring");
            this.Property(t => t.UpcomingMaintenance).HasColumnName("UpcomingMaintenance");
            this.Property(t => t.UpcomingMaintenanceText).HasColumnName("UpcomingMaintenanceText");
            this.Property(t => t.DaysToUpcomingMaintenance).HasColumnName("DaysToUpcomingMaintenance");
            this.Property(t => t.GoingToLimited).HasColumnName("GoingToLimited");
            this.Property(t => t.GoingToLimitedText).HasColumnName("GoingToLimitedText");
            this.Property(t => t.DaysToLimited).HasColumnName("DaysToLimited");
            this.Property(t => t.GoingToObsolete).HasColumnName("GoingToObsolete");
            this.Property(t => t.GoingToObsoleteText).HasColumnName("GoingToObsoleteText");
            this.Property(t => t.DaysToObsolete).HasColumnName("DaysToObsolete");
            this.Property(t => t.WarrantyExpiringOverdue).HasColumnName("WarrantyExpiringOverdue");
            this.Property(t => t.WarrantyExpiringOverdueText).HasColumnName("WarrantyExpiringOverdueText");
            this.Property(t => t.DaysFromWarrantyExpiringOverdue).HasColumnName("DaysFromWarrantyExpiringOverdue");
            this.Property(t => t.DaysToWarrantyExpiringOverdue).HasColumnName("DaysToWarrantyExpiringOverdue");
            this.Property(t => t.MaintenanceOverdue).HasColumnName("MaintenanceOverdue");
            this.Property(t => t.MaintenanceOverdueText).HasColumnName("MaintenanceOverdueText");
            this.Property(t => t.DaysFromMaintenanceOverdue).HasColumnName("DaysFromMaintenanceOverdue");
            this.Property(t => t.DaysToMaintenanceOverdue).HasColumnName("DaysToMaintenanceOverdue");
            this.Property(t => t.Alert).HasColumnName("Alert");
            this.Property(t => t.AlertText).HasColumnName("AlertText");
            this.Property(t => t.DaysFromAlert).HasColumnName("DaysFromAlert");
            this.Property(t => t.RecentActivity).HasColumnName("RecentActivity");
            this.Property(t => t.RecentActivityText).HasColumnName("RecentActivityText");
            this.Property(t => t.DaysFromRecentActivity).HasColumnName("DaysFromRecentActivity");
            this.Property(t => t.Bookmarked).HasColumnName("Bookmarked");
            this.Property(t => t.NextServiceDate).HasColumnName("NextServiceDate");
            this.Property(t => t.NextServiceType).HasColumnName("NextServiceType");
            this.Property(t => t.DriveLevel).HasColumnName("DriveLevel");
            this.Property(t => t.TopLevelSerialNumber).HasColumnName("TopLevelSerialNumber");
            this.Property(t => t.ApplicationCode).HasColumnName("ApplicationCode");
            this.Property(t => t.ApplicationDescription).HasColumnName("ApplicationDescription");
            this.Property(t => t.SalesOrder).HasColumnName("SalesOrder");
            this.Property(t => t.SalesOrderItem).HasColumnName("SalesOrderItem");
            this.Property(t => t.NameGivenByCustomer).HasColumnName("NameGivenByCustomer");
            this.Property(t => t.RegistrationDate).HasColumnName("RegistrationDate");
            this.Property(t => t.RegistrationDevice).HasColumnName("RegistrationDevice");
            this.Property(t => t.CurrentLifecycle).HasColumnName("CurrentLifecycle");
            this.Property(t => t.CurrentLifecycleYear).HasColumnName("CurrentLifecycleYear");
            this.Property(t => t.NextLifecycle).HasColumnName("NextLifecycle");
            this.Property(t => t.NextLifecycleYear).HasColumnName("NextLifecycleYear");
            // These five columns hold the keys of linked rows and are named again in HasForeignKey
            // below. For example, Site_LocationId holds a site's LocationId, the key that
            // FleetSiteMap declares.
            this.Property(t => t.EndCustomer_Id).HasColumnName("EndCustomer_Id");
            this.Property(t => t.Site_LocationId).HasColumnName("Site_LocationId");
            this.Property(t => t.SoldToCustomer_Id).HasColumnName("SoldToCustomer_Id");
            this.Property(t => t.ShipToCustomer_Id).HasColumnName("ShipToCustomer_Id");
            this.Property(t => t.Channel_Id).HasColumnName("Channel_Id");
            this.Property(t => t.Age).HasColumnName("Age");
            this.Property(t => t.City).HasColumnName("City");

            // Ignored properties get no column. EF neither loads nor saves them, so after a query
            // they hold only what code assigns. Using them inside a LINQ query that EF translates
            // to SQL raises an error.
            this.Ignore(t => t.MonthsFromRecentActivity);
            this.Ignore(t => t.MonthsToUpcomingMaintenance);
            this.Ignore(t => t.MonthsToWarrantyExpire);
            this.Ignore(t => t.endCustomerName);
            this.Ignore(t => t.endCustomerCompanyID);
            this.Ignore(t => t.regMonth);
            this.Ignore(t => t.regYear);


            // Relationships
            this.HasOptional(t => t.EndCustomer)
                .WithMany(t => t.EndCustomerDrives)
                .HasForeignKey(d => d.EndCustomer_Id);
            // HasOptional lets a drive be stored without this link. The two company-side
            // navigations are told apart only by their foreign keys: FleetCompany1 goes through
            // SoldToCustomer_Id and appears in FleetDrives1. Pairing the wrong collection or key
            // would swap the sold-to and ship-to links.
            this.HasOptional(t => t.FleetCompany1)
                .WithMany(t => t.FleetDrives1)
                .HasForeignKey(d => d.SoldToCustomer_Id);
            // FleetCompany2 uses ShipToCustomer_Id and its own inverse collection FleetDrives2.
            // This keeps it a separate relationship from FleetCompany1, even where both keys hold
            // the same value.
            this.HasOptional(t => t.FleetCompany2)
                .WithMany(t => t.FleetDrives2)
                .HasForeignKey(d => d.ShipToCustomer_Id);
            // Channel_Id links the drive to a channel. Its inverse collection is ChannelDrives, so
            // loading a channel's drives follows this key.
            this.HasOptional(t => t.Channel)
                .WithMany(t => t.ChannelDrives)
                .HasForeignKey(d => d.Channel_Id);
            // The site join matches Site_LocationId against the site's primary key LocationId, not
            // against the site's separate ID column.
            this.HasOptional(t => t.FleetSite)
                .WithMany(t => t.FleetDrives)
                .HasForeignKey(d => d.Site_LocationId);

        }
    }
}
