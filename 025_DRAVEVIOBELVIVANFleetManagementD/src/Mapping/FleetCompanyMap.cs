/*
 * Fluent EF6 mapping of FleetCompany to the Company table, registered by the context when its
 * model is built. It sets the key, two length limits and one column per stored property under the
 * same name, and leaves the five statistics properties out of the model.
 */
using System;
using System.Data.Entity.ModelConfiguration;

namespace DRAVEVIO.BELVIVAN.FleetManagementDB.Models.Mapping
{
    public class FleetCompanyMap : EntityTypeConfiguration<FleetCompany>
    {
        public FleetCompanyMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Properties
            this.Property(t => t.CompanyId)
                .HasMaxLength(10);

            this.Property(t => t.Discriminator)
                .HasMaxLength(128);

            //// Table & Column Mappings
            this.ToTable("Company");
            // Explicit names keep each column bound even if a property is renamed.
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.CompanyId).HasColumnName("CompanyId");
            this.Property(t => t.Guid).HasColumnName("Guid");
            this.Property(t => t.Street).HasColumnName("Street");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.City).HasColumnName("City");
            this.Property(t => t.PostalCode).HasColumnName("PostalCode");
            this.Property(t => t.Country).HasColumnName("Country");
            this.Property(t => t.Region).HasColumnName("Region");
            this.Property(t => t.Headquarter).HasColumnName("Headquarter");
            this.Property(t => t.IndustrySegment).HasColumnName("IndustrySegment");
            this.Property(t => t.ContactPerson).HasColumnName("ContactPerson");
            this.Property(t => t.ContactPhone).HasColumnName("ContactPhone");
            this.Property(t => t.ContactEmail).HasColumnName("ContactEmail");
            this.Property(t => t.Email).HasColumnName("Email");
            this.Property(t => t.Telephone).HasColumnName("Telephone");
            this.Property(t => t.Discriminator).HasColumnName("Discriminator");
            // Ignored properties get no column; without this, EF would map each non-nullable int
            // as a required column, and queries on Company would fail if the table lacks it.
            this.Ignore(t => t.drivesCount);
            this.Ignore(t => t.sitesCount);
            this.Ignore(t => t.percentageOfTotal);
            this.Ignore(t => t.eventsMonthCount);
            this.Ignore(t => t.eventsTotalCount);
        }
    }
}
