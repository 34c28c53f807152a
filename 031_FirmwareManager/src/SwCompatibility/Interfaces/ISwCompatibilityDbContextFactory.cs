/*
 * Creates SwCompatibilityDbContext instances, either plainly or with a given initializer factory.
 */
using System.Data.Entity;

namespace FirmwareManager.SwCompatibility.Interfaces
{
    public interface ISwCompatibilityDbContextFactory
    {
        SwCompatibilityDbContext Create();

        SwCompatibilityDbContext Create(
            IDatabaseInitializerFactory<SwCompatibilityDbContext> initializerFactory);
    }
}
