/*
 * Entity Framework entity describing a firmware release: version strings, type, release date,
 * active and fix flags, and links to a required ControlProgram and an optional ControlProgramType.
 * The nested Configuration maps it with a client-assigned Guid key, length limits and foreign keys
 * that do not cascade.
 */
using System;
using System.Data.Entity.ModelConfiguration;

namespace FirmwareManager.SwCompatibility.DbModels
{
    public class Firmware
    {
        /// <summary>
        /// The object initializer runs the constructor first, then replaces the new Guid with
        /// Guid.Empty; Empty returns this single shared instance.
        /// </summary>
        private static readonly Firmware empty = new Firmware { Id = Guid.Empty };
        public Firmware()
        {
            this.Id = Guid.NewGuid();
        }
        public static Firmware Empty
        {
            get { return empty; }
        }
        public virtual ControlProgram ControlProgram { get; set; }
        public Guid ControlProgramId { get; set; }
        public virtual ControlProgramType ControlProgramType { get; set; }
        public Guid? ControlProgramTypeId { get; set; }
        public string Description { get; set; }
        public Guid Id { get; set; }
        public bool IsActive { get; set; }
        public bool IsFB14Fixed { get; set; }
        public DateTime? ReleaseDate { get; set; }
        public string SwVersion { get; set; }
        public string Type { get; set; }
        public string Version { get; set; }
        internal class Configuration : EntityTypeConfiguration<Firmware>
        {
            public Configuration()
            {
                HasKey(x => x.Id);
                Property(x => x.Id)
                    .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None).IsRequired();

                Property(x => x.SwVersion).HasMaxLength(100).IsRequired();
                // Type and Version allow at most 10 characters, SwVersion 100.
                Property(x => x.Type).HasMaxLength(10).IsRequired();
                Property(x => x.Version).HasMaxLength(10).IsRequired();
                Property(x => x.Description).HasMaxLength(1000).IsOptional();

                // ReleaseDate is nullable in the class but required in the mapping, so a firmware
                // saved without a date fails validation.
                Property(x => x.ReleaseDate).IsRequired();
                HasRequired(x => x.ControlProgram).WithMany().HasForeignKey(x => x.ControlProgramId).WillCascadeOnDelete(false);
                // A null ControlProgramTypeId is allowed; deleting a referenced ControlProgram or
                // ControlProgramType does not cascade to firmware rows.
                HasOptional(x => x.ControlProgramType).WithMany().HasForeignKey(x => x.ControlProgramTypeId).WillCascadeOnDelete(false);
                Property(x => x.IsActive).IsRequired();
                Property(x => x.IsFB14Fixed).IsRequired();
            }
        }//Configuration
    }
}
