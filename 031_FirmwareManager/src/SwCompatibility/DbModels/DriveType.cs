/*
 * Maps a drive type entity, with a Guid key and a required name of up to 100 characters, to the
 * database through Entity Framework.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;

namespace FirmwareManager.SwCompatibility.DbModels
{
    public class DriveType
    {
        public DriveType()
        {
            // The key is set on construction because the mapping turns off database-generated
            // keys.
            Id = Guid.NewGuid();
        }
        public Guid Id { get; set; }
        public string Name { get; set; }

        internal class Configuration : EntityTypeConfiguration<DriveType>
        {
            public Configuration()
            {
                HasKey(d => d.Id);
                Property(d => d.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
                Property(d => d.Name).HasMaxLength(100).IsRequired();

            }
        }
    }
}
