/*
 * Initialize prepares the data directory, and Update takes a connection string and returns a
 * string.
 */
namespace FirmwareManager.SwCompatibility.Interfaces
{
    public interface IDataDirectoryManager
    {
        void Initialize();

        string Update(string connectionString);
    }
}
