/*
 * Entity for a drive type, keyed by a constructor-assigned Guid and holding a required name of up
 * to 100 characters. Compatibility rows point at it through DriveTypeId, and the reader's queries
 * match its Name ignoring case.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace FirmwareManager.SwCompatibility.DbModels
{
    public class DriveType
    {
        public DriveType()
        {
            Id = Guid.NewGuid();
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        internal class Configuration : EntityTypeConfiguration<DriveType>
        {
            public Configuration()
            {
                this.HasKey(x=>x.Id);
                this.Property(x => x.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
                this.Property(x => x.Name).HasMaxLength(100).IsRequired();
            }
        }
    }
}
