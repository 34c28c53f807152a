/*
 * Exposes a single read-write flag telling whether communication is shared.
 */
namespace Core.Services
{
    public interface ISharedCommunicationProvider
    {
        bool IsShared { get; set; }

    }
}
