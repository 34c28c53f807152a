/*
 * Defines a named entity with a Guid key set at construction, and its Entity Framework fluent
 * mapping.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;


namespace FirmwareManager.SwCompatibility.DbModels
{
    public class ControlProgram
    {
        public ControlProgram()
        {
            Id = Guid.NewGuid();
        }


        public Guid Id { get; set; }
        public string Name { get; set; }


        internal class Configuration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<ControlProgram>
        {
            public Configuration()
            {
                HasKey(p => p.Id);
                // DatabaseGeneratedOption.None makes Entity Framework insert the Guid from the
                // constructor rather than expect the database to produce one.
                Property(p => p.Id).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None).IsRequired();

                Property(p => p.Name).IsRequired().HasMaxLength(100);
            }
        }
    }
}
