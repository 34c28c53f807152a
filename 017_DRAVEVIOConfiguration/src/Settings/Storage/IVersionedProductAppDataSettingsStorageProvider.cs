/*
 * Supplies a version-specific storage path for product settings in application data.
 */
namespace DRAVEVIO.Configuration.Settings.Storage
{
    public interface IVersionedProductAppDataSettingsStorageProvider
    {
        #region Methods

        string GetVersionedAppDataSettingsStoragePath();
        #endregion
    }
}
