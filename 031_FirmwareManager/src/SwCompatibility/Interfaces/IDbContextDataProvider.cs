/*
 * Initializes a given Entity Framework context of type TContext.
 */
using System.Data.Entity;

namespace FirmwareManager.SwCompatibility.Interfaces
{
    public interface IDbContextDataProvider<TContext>
        where TContext : DbContext
    {
        void Initialize(TContext context);
    }
}
