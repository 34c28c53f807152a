/*
 * Maps a named entity with an Entity Framework fluent configuration: a Guid key assigned in the
 * constructor and a required name of at most 100 characters.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;


namespace FirmwareManager.SwCompatibility.DbModels
{
    public class ControlProgramType
    {
        public ControlProgramType()
        {
            // Each new instance already holds a fresh key before it is added to a context,
            // matching the mapping's non-generated key.
            Id = Guid.NewGuid();
        }


        public Guid Id { get; set; }
        public string Name { get; set; }


        internal class Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<ControlProgramType>
        {
            public Configuration()
            {
                HasKey(p => p.Id);
                Property(p => p.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();
                Property(p => p.Name).IsRequired().HasMaxLength(100);
            }
        }
    }
}
