namespace Core.Modules.HelpAbout.ViewModel
{
    /// <summary>
    /// Interface for the settings viewmodels
    /// </summary>
    public interface ISettingsViewModel
    {
        /// <summary>
        /// Save settings
        /// </summary>
        /// <returns></returns>
        bool SaveSettings();
    }
}
