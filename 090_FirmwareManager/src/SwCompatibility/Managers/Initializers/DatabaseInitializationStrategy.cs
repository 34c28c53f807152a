/*
 * Choices for when the database is created, or dropped and recreated.
 */
namespace FirmwareManager.SwCompatibility.Managers.Initializers
{
    public enum DatabaseInitializationStrategy
    {
        CreateIfNotExists,
        DropCreateAlways,
        DropCreateWhenModelChanges
    }
}
