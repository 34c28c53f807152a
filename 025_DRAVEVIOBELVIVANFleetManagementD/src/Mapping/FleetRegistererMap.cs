/*
 * Maps the registerer entity to the Registerer table with Id as its primary key. Each of the five
 * listed properties gets an explicit column of the same name.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using DRAVEVIO.BELVIVAN.FleetManagementDB.Models;

namespace DRAVEVIO.BELVIVAN.FleetManagementDB.Models.Mapping
{
    public class FleetRegistererMap : EntityTypeConfiguration<FleetRegisterer>
    {
        public FleetRegistererMap()
        {
            // Primary Key
            this.HasKey(t => t.Id);

            // Table & Column Mappings
            this.ToTable("Registerer");
            this.Property(t => t.Id).HasColumnName("Id");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.Email).HasColumnName("Email");
            this.Property(t => t.CompanyId).HasColumnName("CompanyId");
            // Drive_Id is mapped only as a plain column. This class declares no navigation or
            // relationship from it to a drive.
            this.Property(t => t.Drive_Id).HasColumnName("Drive_Id");
        }
    }
}
