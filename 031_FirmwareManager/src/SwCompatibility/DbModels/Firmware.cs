using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations.Schema;

namespace FirmwareManager.SwCompatibility.DbModels
{
    /// <summary>
    /// Контроллерная программа.
    /// </summary>
    public class Firmware
    {
        /// <summary>
        /// Shared sentinel with Id set to Guid.Empty, so it never matches a saved row; compare
        /// against it by Id rather than by reference.
        /// </summary>
        public static Firmware Empty { get; } = new Firmware { Id = Guid.Empty };

        /// <summary>
        /// Контроллерная программа.
        /// </summary>
        public virtual ControlProgram ControlProgram { get; set; }

        /// <summary>
        /// Идентификатор контроллерной программы.
        /// </summary>
        public Guid ControlProgramId { get; set; }

        /// <summary>
        /// Тип контроллерной программы.
        /// </summary>
        public virtual ControlProgramType ControlProgramType { get; set; }

        /// <summary>
        /// Тип контроллерной программы.
        /// </summary>
        public Guid? ControlProgramTypeId { get; set; }

        /// <summary>
        /// Описание.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Идентификатор.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <summary>
        /// Рекомендуется к использованию.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Исправлено в FB14.
        /// </summary>
        public bool IsFB14Fixed { get; set; }

        /// <summary>
        /// Дата релиза.
        /// </summary>
        public DateTime? ReleaseDate { get; set; }

        /// <summary>
        /// Если состоит из нескольких компонентов, то в этом поле записывается только основная компонента, по которой собирается БД.
        /// </summary>
        public string SwVersion { get; set; }

        /// <summary>
        /// Тип прошивки.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Версия прошивки.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Fluent mapping for Firmware; it has to be registered with the model builder or none of
        /// these limits or keys take effect.
        /// </summary>
        internal class Configuration : EntityTypeConfiguration<Firmware>
        {
            public Configuration()
            {
                this.HasKey(firmware => firmware.Id);

                // Keys are generated on the client by Guid.NewGuid in the property initializer, so
                // the database must not assign them.
                this.Property(firmware => firmware.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();

                this.Property(firmware => firmware.Description).HasMaxLength(1000).IsOptional();

                this.Property(firmware => firmware.IsFB14Fixed).IsRequired();

                this.Property(firmware => firmware.IsActive).IsRequired();

                // The CLR property is nullable, but the column is required, so saving with a null
                // ReleaseDate fails validation.
                this.Property(firmware => firmware.ReleaseDate).IsRequired();

                this.Property(firmware => firmware.SwVersion).HasMaxLength(100).IsRequired();

                // Version and Type allow at most 10 characters; longer strings are rejected on
                // save.
                this.Property(firmware => firmware.Version).HasMaxLength(10).IsRequired();

                this.Property(firmware => firmware.Type).HasMaxLength(10).IsRequired();

                // Every firmware needs a control program; with cascade off, a control program that
                // still has firmware cannot be deleted.
                this.HasRequired(firmware => firmware.ControlProgram).WithMany().HasForeignKey(firmware => firmware.ControlProgramId).WillCascadeOnDelete(false);

                // The program type is optional; deleting a type that is still referenced is
                // blocked rather than cascaded.
                this.HasOptional(firmware => firmware.ControlProgramType).WithMany().HasForeignKey(firmware => firmware.ControlProgramTypeId).WillCascadeOnDelete(false);
            }
        }
    }
}
