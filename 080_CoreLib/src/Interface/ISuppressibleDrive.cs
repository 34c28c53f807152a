/*
 * Exposes one settable flag, SupressReloadMessage. IUiDrive hands out an object of this type
 * through GetSuppressibleDrive.
 */
namespace Core.Lib.Interface
{
    public interface ISuppressibleDrive
    {
        bool SupressReloadMessage { get; set; }
    }
}
