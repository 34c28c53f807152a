/*
 * Supplies the storage path for product settings kept in application data.
 */
namespace DRAVEVIO.Configuration.Settings.Storage
{
    public interface IProductAppDataSettingsStorageProvider
    {
        #region Methods

        string GetAppDataSettingsStoragePath();
        #endregion
    }
}
