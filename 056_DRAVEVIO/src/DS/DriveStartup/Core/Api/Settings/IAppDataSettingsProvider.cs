using DRAVEVIO.Model.Settings;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Settings
{
	/// <summary>
	/// Application Settings provider interface
	/// </summary>
	public interface IAppDataSettingsProvider
	{
		/// <summary>
		/// Gets the settings file path.
		/// </summary>
		/// <value>
		/// The settings file path.
		/// </value>
		string SettingsFilePath { get; }

		/// <summary>
		/// Gets the settings.
		/// </summary>
		/// <returns></returns>
		ApplicationSettings GetSettings();

		/// <summary>
		/// Saves the settings.
		/// </summary>
		/// <param name="settings">The settings.</param>
		void SaveSettings(ApplicationSettings settings);
	}
}
