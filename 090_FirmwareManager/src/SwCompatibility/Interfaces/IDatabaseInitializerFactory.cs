/*
 * Builds an Entity Framework database initializer for a context from its model builder.
 */
using System.Data.Entity;

namespace FirmwareManager.SwCompatibility.Interfaces
{
    public interface IDatabaseInitializerFactory<TContext> where TContext : DbContext
    {
        IDatabaseInitializer<TContext> Create(DbModelBuilder modelBuilder);
    }
}
