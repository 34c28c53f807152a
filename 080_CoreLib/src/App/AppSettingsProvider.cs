/*
 * Exposes the factory container's current application mode as the settings version, read anew on
 * each access.
 */
namespace Core.Lib.App
{

    internal class AppSettingsProvider : IAppSettingsProvider
    {
        public Utils.DriveUserVersion Version => Utils.FactoryInstanceContainer.ApplicationMode;
    }
}
