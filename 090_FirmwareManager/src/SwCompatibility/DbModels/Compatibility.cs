/*
 * Defines the entity that links one equipment row, one firmware row and one drive type row, with a
 * HasIssues flag and optional issue text of up to 1000 characters. Each new instance gets a fresh
 * Guid key. The shared Empty instance carries Guid.Empty and serves as a "nothing found" value.
 * The nested Configuration is registered by the context during model building.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace FirmwareManager.SwCompatibility.DbModels
{
    public class Compatibility
    {
        /// <summary>
        /// Created once. Every caller of Empty gets this same object, so changing its properties
        /// changes it for all of them.
        /// </summary>
        static readonly Compatibility empty = new Compatibility()
        {
            Id = Guid.Empty
        };

        public Compatibility()
        {
            Id = Guid.NewGuid();
        }

        public static Compatibility Empty
        {
            get { return empty; }
        }

        public virtual DriveType DriveType { get; set; }
        public Guid DriveTypeId { get; set; }
        public virtual Equipment Equipment { get; set; }
        public Guid EquipmentId { get; set; }
        public virtual Firmware Firmware { get; set; }
        public Guid? FirmwareId { get; set; }
        public bool HasIssues { get; set; }
        public Guid Id { get; set; }
        public string Issue { get; set; }

        internal class Configuration : EntityTypeConfiguration<Compatibility>
        {
            public Configuration()
            {
                this.HasKey(x => x.Id);
                // With DatabaseGeneratedOption.None the database never assigns the key, so the
                // Guid set in the constructor is the one stored.
                this.Property(x => x.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
                this.Property(x => x.Issue).HasMaxLength(1000).IsOptional();
                this.Property(x => x.HasIssues).IsRequired();

                // Cascading deletes are off, so deleting equipment, firmware or a drive type does
                // not remove the compatibility rows that reference it.
                this.HasRequired(x => x.Equipment).WithMany().HasForeignKey(x => x.EquipmentId).WillCascadeOnDelete(false);
                this.HasRequired(x => x.Firmware).WithMany().HasForeignKey(x => x.FirmwareId).WillCascadeOnDelete(false);
                this.HasRequired(x => x.DriveType).WithMany().HasForeignKey(x => x.DriveTypeId).WillCascadeOnDelete(false);
            }
        }
    }
}
