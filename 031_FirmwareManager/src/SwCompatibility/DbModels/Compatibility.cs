/*
 * Stores one record linking a drive type, a piece of equipment and a firmware, with an issue flag
 * and an optional issue text, and maps it for Entity Framework. Each new instance gets its own
 * random Id, while the shared Empty instance carries Guid.Empty.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;

namespace FirmwareManager.SwCompatibility.DbModels
{
    public class Compatibility
    {
        private static readonly Compatibility _empty;
        /// <summary>
        /// Gets an empty object to fill in the controls
        /// </summary>
        public static Compatibility Empty
        {
            get
            {
                return _empty;
            }
        }

        /// <summary>
        /// The instance constructor first assigns a random Id, which is then replaced with
        /// Guid.Empty for the shared instance.
        /// </summary>
        static Compatibility()
        {
            _empty = new Compatibility();
            _empty.Id = Guid.Empty;
        }

        public Compatibility()
        {
            Id = Guid.NewGuid();
        }

        #region Properties

        public virtual DriveType DriveType { get; set; }
        public Guid DriveTypeId { get; set; }

        public virtual Equipment Equipment { get; set; }
        public Guid EquipmentId { get; set; }

        public virtual Firmware Firmware { get; set; }
        public Guid? FirmwareId { get; set; }

        public bool HasIssues { get; set; }

        public Guid Id { get; set; }

        public string Issue { get; set; }

        #endregion

        internal class Configuration : EntityTypeConfiguration<Compatibility>
        {
            public Configuration()
            {
                HasKey(e => e.Id);
                // DatabaseGeneratedOption.None means the Guid set in the constructor is stored as
                // the key, so the database does not generate one.
                Property(e => e.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();

                // WithMany() without an argument means the related type has no collection pointing
                // back here. Because cascade is off, deleting a drive type does not delete these
                // rows.
                HasRequired(e => e.DriveType).WithMany().HasForeignKey(e => e.DriveTypeId).WillCascadeOnDelete(false);

                HasRequired(e => e.Equipment).WithMany().HasForeignKey(e => e.EquipmentId).WillCascadeOnDelete(false);

                HasRequired(e => e.Firmware).WithMany().HasForeignKey(e => e.FirmwareId).WillCascadeOnDelete(false);

                // Issue may be null and holds up to 1000 characters.
                Property(e => e.Issue).IsOptional().HasMaxLength(1000);
                Property(e => e.HasIssues).IsRequired();
            }
        }
    }
}
