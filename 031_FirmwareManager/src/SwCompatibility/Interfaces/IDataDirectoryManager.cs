/*
 * Set up by Initialize; Update maps a connection string to a new one.
 */
namespace FirmwareManager.SwCompatibility.Interfaces
{
    public interface IDataDirectoryManager
    {
        void Initialize();

        string Update(string connectionString);
    }
}
