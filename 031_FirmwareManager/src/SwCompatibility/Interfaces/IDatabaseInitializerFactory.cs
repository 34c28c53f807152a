/*
 * Creates an Entity Framework database initializer for a DbContext type from the model builder.
 */
using System.Data.Entity;

namespace FirmwareManager.SwCompatibility.Interfaces
{
    public interface IDatabaseInitializerFactory<TContext>
        where TContext : DbContext
    {
        IDatabaseInitializer<TContext> Create(DbModelBuilder modelBuilder);
    }
}
