/*
 * When the database is built: if missing, always anew, or when the model changes.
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
