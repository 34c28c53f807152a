/*
 * Entity Framework entity for a piece of equipment, holding hardware, software and logic
 * identifiers with free-text descriptions and an optional date, and tied to an EquipmentType. The
 * nested Configuration class supplies the fluent mapping: a client-assigned Guid key, length
 * limits and the required type relation.
 */
using System;
using System.Data.Entity.ModelConfiguration;

namespace FirmwareManager.SwCompatibility.DbModels
{
    public class Equipment
    {
        /// <summary>
        /// Id is assigned here because the mapping turns off database generation; each new instance
        /// gets a fresh Guid.
        /// </summary>
        public Equipment()
        {
            Id = Guid.NewGuid();
        }
        public DateTime? Date { get; set; }
        public string DateDescription { get; set; }
        public virtual EquipmentType EquipmentType { get; set; }
        public Guid EquipmentTypeId { get; set; }
        public string Hardware { get; set; }
        public string HardwareDescription { get; set; }
        public Guid Id { get; set; }
        public string Logic { get; set; }
        public string LogicDescription { get; set; }
        public string Software { get; set; }
        public string SoftwareDescription { get; set; }
        internal class Configuration : EntityTypeConfiguration<Equipment>
        {
            public Configuration()
            {
                HasKey(x => x.Id);

                Property(x => x.Id).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).IsRequired();

                // Identifier columns allow 100 characters and description columns 1000; all of
                // them are optional.
                Property(x => x.Hardware).HasMaxLength(100).IsOptional();
                Property(x => x.HardwareDescription).HasMaxLength(1000).IsOptional();
                Property(x => x.Software).HasMaxLength(100).IsOptional();
                Property(x => x.SoftwareDescription).HasMaxLength(1000).IsOptional();
                Property(x => x.Logic).HasMaxLength(100).IsOptional();
                Property(x => x.LogicDescription).HasMaxLength(1000).IsOptional();

                Property(x => x.Date).IsOptional();
                Property(x => x.DateDescription).HasMaxLength(1000).IsOptional();

                // Each equipment row needs a type; WillCascadeOnDelete(false) means deleting a
                // type does not delete its equipment rows.
                HasRequired(x => x.EquipmentType).WithMany().HasForeignKey(x => x.EquipmentTypeId).WillCascadeOnDelete(false);
            }
        }//Configuration
    }
}
