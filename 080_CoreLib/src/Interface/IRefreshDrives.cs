/*
 * Offers a single call to refresh the drives.
 */
namespace Core.Lib.Interface {
    public interface IRefreshDrives {
        void RefreshDrives();
    }
}
