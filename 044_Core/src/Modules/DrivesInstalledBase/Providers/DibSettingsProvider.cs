/*
 * Exposes settings for the drives installed base module. The server region is read from and saved
 * to application settings, and the configuration section name comes from the injected core
 * settings. A stored region that cannot be read falls back to Europe, and errors are logged rather
 * than thrown.
 */
using System;
using Core.Utils;
using Core.Utils.SettingsProviders;
using Core.Interfaces;
using Core.Properties;
using Core.Modules.DrivesInstalledBase.Interfaces;
using System.Runtime.Versioning;

namespace Core.Modules.DrivesInstalledBase.Providers
{
    internal class DibSettingsProvider : ProtectedConfigurationSettingsProvider, IDibSettingsProvider, IConfigurationSettingsProvider
    {
        /// <summary>
        /// Equals 10 × 1024 × 1024.
        /// </summary>
        public const int MaxAvailableMessageSize = 10485760;

        private readonly ICoreSettings coreSettings;

        public DibSettingsProvider(Core.Lib.Interface.ICustomLogger logger, ICoreSettings coreSettings) : base(logger)
        {
            this.coreSettings = coreSettings;
        }

        public RegionDib DibServerLocation
        {
            get
            {
                try
                {
                    // TryParse also accepts numeric text such as "99", which parses but names no
                    // member, so IsDefined sends it to the Europe fallback.
                    if (Enum.TryParse(Settings.Default.LocalizationServer, out RegionDib region) && Enum.IsDefined(typeof(RegionDib), region))
                        return region;
                    return RegionDib.Europe;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.ToString());
                    return RegionDib.Europe;
                }
            }
            set
            {
                try
                {
                    // Stores the member name and saves immediately; a failed save is only logged,
                    // so callers are not told.
                    Settings.Default.LocalizationServer = value.ToString();
                    Settings.Default.Save();
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.ToString());
                }
            }
        }

        protected override string SectionName
        {
            get
            {
                // A missing or empty name yields null rather than an empty string.
                if (coreSettings is null || coreSettings.DibSettingsName is null || string.IsNullOrEmpty(coreSettings.DibSettingsName))
                {
                    return null;
                }
                return coreSettings.DibSettingsName;
            }
        }
    }
}
