/*
 * Entity Framework entity for an equipment category with a required name, an optional description
 * and a group, mapped by the nested Configuration with a client-generated Guid key.
 */
using System;
using System.Data.Entity.ModelConfiguration;

namespace FirmwareManager.SwCompatibility.DbModels
{
    public class EquipmentType
    {
        public EquipmentType()
        {
            Id = Guid.NewGuid();
        }
        public string Description { get; set; }
        public Guid Id { get; set; }
        public EquipmentGroup Group { get; set; }
        public string Name { get; set; }
        internal class Configuration : EntityTypeConfiguration<EquipmentType>
        {
            public Configuration()
            {
                HasKey(x => x.Id);
                Property(x => x.Id).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).IsRequired();
                Property(x => x.Name).HasMaxLength(100).IsRequired();
                Property(x => x.Description).HasMaxLength(1000).IsOptional();

                // The Group value is stored in an int column and must be present.
                Property(x => x.Group).HasColumnType("int").IsRequired();
            }
        }//Configuration
    }
}
