/*
 * Entity for a control program type, keyed by a Guid created in the constructor and holding a
 * required name of at most 100 characters. The nested Configuration, added during model building,
 * maps the key as client-assigned rather than database-generated.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace FirmwareManager.SwCompatibility.DbModels
{
    public class ControlProgramType
    {
        public ControlProgramType()
        {
            Id = Guid.NewGuid();
        }
        public Guid Id { get; set; }

        public string Name { get; set; }
        internal class Configuration : EntityTypeConfiguration<ControlProgramType>
        {
            public Configuration()
            {
                this.HasKey(x => x.Id);
                this.Property(x => x.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
                this.Property(x => x.Name).HasMaxLength(100).IsRequired();
            }
        }
    }
}
