/*
 * Maps the site entity to the Site table. LocationId, not ID, is the primary key, and drives point
 * to it through their Site_LocationId column. ID is an ordinary column limited to 50 characters.
 * Every other listed property gets a column of the same name, while drivesCount stays out of the
 * database.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DRAVEVIO.BELVIVAN.FleetManagementDB.Models;

namespace DRAVEVIO.BELVIVAN.FleetManagementDB.Models.Mapping
{
    public class FleetSiteMap : EntityTypeConfiguration<FleetSite>
    {
        public FleetSiteMap()
        {
            // Primary Key
            this.HasKey(t => t.LocationId);

            // Properties
            this.Property(t => t.ID)
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("Site");
            this.Property(t => t.LocationId).HasColumnName("LocationId");
            this.Property(t => t.EndCustomerId).HasColumnName("EndCustomerId");
            this.Property(t => t.ServISID).HasColumnName("ServISID");
            this.Property(t => t.OperatorGUID).HasColumnName("OperatorGUID");
            this.Property(t => t.SiteType).HasColumnName("SiteType");
            this.Property(t => t.StreetAddress).HasColumnName("StreetAddress");
            this.Property(t => t.City).HasColumnName("City");
            this.Property(t => t.PostalCode).HasColumnName("PostalCode");
            this.Property(t => t.Region).HasColumnName("Region");
            this.Property(t => t.Country).HasColumnName("Country");
            this.Property(t => t.ContactId).HasColumnName("ContactId");
            this.Property(t => t.ContactPerson).HasColumnName("ContactPerson");
            this.Property(t => t.ContactPhone).HasColumnName("ContactPhone");
            this.Property(t => t.ContactEmail).HasColumnName("ContactEmail");
            this.Property(t => t.CoordinateLatitude).HasColumnName("CoordinateLatitude");
            this.Property(t => t.CoordinateLongitude).HasColumnName("CoordinateLongitude");
            this.Property(t => t.ID).HasColumnName("ID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.Address).HasColumnName("Address");

            // drivesCount has no column, so EF never fills it from a query. Any count must be set
            // in code after loading, and the property cannot appear in a query sent to the
            // database.
            this.Ignore(t => t.drivesCount);
        }
    }
}
