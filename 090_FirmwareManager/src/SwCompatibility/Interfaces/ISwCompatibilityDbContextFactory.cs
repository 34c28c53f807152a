/*
 * Creates the compatibility DbContext, optionally with a given initializer factory.
 */
using System.Data.Entity;

namespace FirmwareManager.SwCompatibility.Interfaces
{
    public interface ISwCompatibilityDbContextFactory
    {
        SwCompatibilityDbContext Create();

        SwCompatibilityDbContext Create(IDatabaseInitializerFactory<SwCompatibilityDbContext> initializerFactory);
    }
}
