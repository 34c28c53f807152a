/*
 * Keeps a table from string identifiers to icon control types and builds a fresh icon instance on
 * each lookup by name, alongside rules that pick a motor or connection icon from a drive's live
 * state. The constructor fills the table once through RegisterIcon, and later RegisterIcon calls
 * can add keys or overwrite them. Lookups by name go through GetIcon, which creates the control by
 * reflection and returns null instead of throwing. The drive methods do not use the table: they
 * construct icon classes directly, and each icon gets an automation id made from an optional
 * prefix plus the icon class name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Core.Icons;
using Core.Lib.Interface;
using Core.Lib.Utils;

namespace Core.Services
{
    public class IconContainer : IIconContainer
    {
        /// <summary>
        /// Identifier to icon type; a later registration of the same key replaces the earlier one,
        /// so the last duplicate in RegisterPredefinedIcons wins.
        /// </summary>
        private readonly Dictionary<string, Type> _idIconMapping;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ICustomLogger _logger;

        public IconContainer(ILocalizationProvider localizationProvider, ICustomLogger logger)
        {
            _idIconMapping = new Dictionary<string, Type>();
            _localizationProvider = localizationProvider;
            _logger = logger;
            // Registration runs inside the constructor and calls the localization provider, so
            // that provider must already be usable when this object is built.
            RegisterPredefinedIcons();
        }

        /// <summary>
        /// The special icon marker is checked before the connection type, so a marked drive gets
        /// the self-signed HTTPS icon whatever its connection type. Any connection type other than
        /// HTTPS or HTTP yields null, so callers must handle a missing icon.
        /// </summary>
        public object GetDriveConnectionTypeIcon(IUiDrive drive, string automationIdPrefix)
        {
            if (drive?.DriveProperties?.SpecialIconType == "VirtuDriveIcon")
            {
                return new ConnectionIconHttpsSelfSigned(AppendAutomationIdPostFix<ConnectionIconHttpsSelfSigned>(automationIdPrefix));
            }

            var type = DriveService.GetDriveConnectionType(drive);

            if (type == DriveConnectionType.Https)
            {
                return new ConnectionIconHttps(AppendAutomationIdPostFix<ConnectionIconHttps>(automationIdPrefix));
            }

            if (type == DriveConnectionType.Http)
            {
                return new ConnectionIconHttp(AppendAutomationIdPostFix<ConnectionIconHttp>(automationIdPrefix));
            }
            return null;
        }

        public object GetDriveItemIconByName(string name)
        {
            return GetIcon(name);
        }

        /// <summary>
        /// Same lookup as GetDriveItemIconByName, typed as UserControl; unknown or empty names give
        /// null.
        /// </summary>
        public UserControl GetIconByName(string name)
        {
            return GetIcon(name) as UserControl;
        }

        /// <summary>
        /// Delegates unchanged, so an active drive gets the same state icon as any other drive.
        /// </summary>
        public object GetIconToActiveDrive(IUiDrive drive, string automationIdPrefix)
        {
            return GetIconToDrive(drive, automationIdPrefix);
        }

        /// <summary>
        /// With a null prefix, every icon returned carries a null automation id.
        /// </summary>
        public object GetIconToDrive(IUiDrive drive)
        {
            return this.GetIconToDrive(drive, null);
        }

        /// <summary>
        /// Order of checks decides the icon. A null drive shows forward gray. A drive whose channel
        /// address matches the offline pattern is judged only on connection and fault and otherwise
        /// shows forward gray, ignoring direction, running state and authentication.
        /// </summary>
        public object GetIconToDrive(IUiDrive drive, string automationIdPrefix)
        {
            if (drive == null)
            {
                return new MotorGrayIcon(AppendAutomationIdPostFix<MotorGrayIcon>(automationIdPrefix));
            }

            var driveProperties = (drive.DriveProperties);
            // Null drive properties skip the offline branch and fall through to the live-drive
            // rules.
            if (driveProperties != null && Helpers.OfflineDriveRegexMatch(driveProperties.ChannelAddress))
            {
                if (!drive.IsConnected)
                {
                    return new ConnectionFailureIcon(AppendAutomationIdPostFix<ConnectionFailureIcon>(automationIdPrefix));
                }
                if (drive.IsFault)
                {
                    return new MotorRedIcon(AppendAutomationIdPostFix<MotorRedIcon>(automationIdPrefix));
                }
                return new MotorGrayIcon(AppendAutomationIdPostFix<MotorGrayIcon>(automationIdPrefix));
            }

            // For live drives, a lost connection outranks every other state.
            if (!drive.IsConnected)
            {
                return new ConnectionFailureIcon(AppendAutomationIdPostFix<ConnectionFailureIcon>(automationIdPrefix));
            }

            // Applies only once the authentication feature flag is initialized; an unauthenticated
            // drive then shows this icon even while running or faulted.
            if (drive.UserAuthenticationFeatureEnabled.IsInitialized() && !drive.IsUserAuthenticated)
            {
                return new MotorUnauthenticatedIcon(AppendAutomationIdPostFix<MotorUnauthenticatedIcon>(automationIdPrefix));
            }
            // Running is tested before fault, so a running drive with a fault still shows green;
            // Direction true picks the forward icon, false the reverted one.
            if (drive.IsRunning)
            {
                if (drive.Direction)
                {
                    return new MotorGreenIcon(AppendAutomationIdPostFix<MotorGreenIcon>(automationIdPrefix));
                }
                else
                {
                    return new MotorGreenRevertedIcon(AppendAutomationIdPostFix<MotorGreenRevertedIcon>(automationIdPrefix));
                }
            }
            // An idle drive with a fault shows red in either direction; an idle drive without a
            // fault picks gray by direction.
            if (drive.IsFault)
            {
                return new MotorRedIcon(AppendAutomationIdPostFix<MotorRedIcon>(automationIdPrefix));
            }
            else
            {
                if (drive.Direction)
                {
                    return new MotorGrayIcon(AppendAutomationIdPostFix<MotorGrayIcon>(automationIdPrefix));
                }
                else
                {
                    return new MotorGrayRevertedIcon(AppendAutomationIdPostFix<MotorGrayRevertedIcon>(automationIdPrefix));
                }
            }

        }

        /// <summary>
        /// Null or empty identifiers are dropped without notice, which also covers a translation
        /// that comes back empty. A null type is stored but later makes GetIcon return null.
        /// </summary>
        public void RegisterIcon(string identifier, Type iconType)
        {
            if (string.IsNullOrEmpty(identifier))
            {
                return;
            }

            _idIconMapping[identifier] = iconType;
        }

        /// <summary>
        /// Builds a new instance on every call through the type's parameterless constructor.
        /// Returns null for empty ids, unknown ids and null types, and when construction throws,
        /// which is logged if a logger exists.
        /// </summary>
        protected internal object GetIcon(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (!_idIconMapping.ContainsKey(id))
            {
                return null;
            }
            var iconType = _idIconMapping[id];
            if (iconType == null)
            {
                return null;
            }

            try
            {
                // The as cast turns a registered type that is not a UserControl into null rather
                // than an exception.
                return Activator.CreateInstance(iconType) as UserControl;
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Appends the generic icon class name to the prefix: "Row3_" with MotorRedIcon gives
        /// "Row3_MotorRedIcon". A null prefix stays null.
        /// </summary>
        private static String AppendAutomationIdPostFix<T> (object value) where T : IconBase
        {
            return value == null ? null : ((string) value) + typeof (T).Name;
        }

        /// <summary>
        /// Registers several aliases per icon: side menu keys, IconType member names, full class
        /// names and short names all resolve.
        /// </summary>
        private void RegisterPredefinedIcons()
        {
            RegisterIcon("$SideMenu.FWUpload", typeof(ApplicationIcon));
            RegisterIcon("$SideMenu.ParameterBrowser", typeof(ParameterBrowserIcon));
            RegisterIcon("$SideMenu.Info", typeof(InfoIcon));
            RegisterIcon("$SideMenu.Wizards", typeof(WizardsIcon));
            RegisterIcon("$SideMenu.Overview", typeof(OverviewIcon));
            RegisterIcon("$SideMenu.SystemInfo", typeof(SystemInfoIcon));
            RegisterIcon("$SideMenu.DataLoggers", typeof(DataLoggersIcon));
            // This key and the two assistant keys below are translated before registration, so
            // lookups must pass the translated text. The other side menu keys are stored raw.
            RegisterIcon(_localizationProvider.GetTranslation("$SideMenu.Safety"), typeof(SafetyIcon));
            RegisterIcon("$SideMenu.Backup&Restore", typeof(BackupRestoreIcon));
            RegisterIcon("$SideMenu.AmplitudeLogger", typeof(AmplitudeLoggerIcon));
            RegisterIcon("$SideMenu.Macro", typeof(MacroIcon));
            RegisterIcon("$SideMenu.Diagrams", typeof(DiagramsIcon));
            RegisterIcon("$SideMenu.AdaptiveProgramming", typeof(AdaptiveProgrammingIcon));
            RegisterIcon(_localizationProvider.GetTranslation("$SideMenu.DriveAssistant"), typeof(DriveAssistantIcon));
            // Both assistant keys map to the same type, so if their translations match, the
            // overwrite has no effect.
            RegisterIcon(_localizationProvider.GetTranslation("$SideMenu.Assistant"), typeof(DriveAssistantIcon));

            // nameof yields the member name itself, such as "MotorGreen". Several of these names
            // are registered again below with the same type, so the repeat has no effect.
            RegisterIcon(nameof(IconType.MotorGreen), typeof(MotorGreenIcon));
            RegisterIcon(nameof(IconType.MotorGray), typeof(MotorGrayIcon));
            RegisterIcon(nameof(IconType.MotorRed), typeof(MotorRedIcon));
            RegisterIcon(nameof(IconType.Application), typeof(ApplicationIcon));
            RegisterIcon(nameof(IconType.DataLogger), typeof(DataLoggersIcon));
            RegisterIcon(nameof(IconType.Info), typeof(InfoIcon));
            RegisterIcon(nameof(IconType.LocicalParameter), typeof(LocicalParametersIcon));
            RegisterIcon(nameof(IconType.Overview), typeof(OverviewIcon));
            RegisterIcon(nameof(IconType.ParameterBrowser), typeof(ParameterBrowserIcon));
            RegisterIcon(nameof(IconType.DriveAssistant), typeof(DriveAssistantIcon));

            // These keys equal the icon class names, so a class name taken from typeof(T).Name
            // also resolves through the table.
            RegisterIcon("ConnectionFailureIcon", typeof(ConnectionFailureIcon));
            RegisterIcon("MotorGrayIcon", typeof(MotorGrayIcon));
            RegisterIcon("MotorGrayRevertedIcon", typeof(MotorGrayRevertedIcon));
            RegisterIcon("MotorGreenIcon", typeof(MotorGreenIcon));
            RegisterIcon("MotorGreenRevertedIcon", typeof(MotorGreenRevertedIcon));
            RegisterIcon("MotorRedIcon", typeof(MotorRedIcon));

            RegisterIcon("AdaptiveProgramming", typeof(AdaptiveProgrammingIcon));
            RegisterIcon("AmplitudeLogger", typeof(AmplitudeLoggerIcon));
            RegisterIcon("Application", typeof(ApplicationIcon));
            RegisterIcon("BackupRestore", typeof(BackupRestoreIcon));
            RegisterIcon("ConnectionFailure", typeof(ConnectionFailureIcon));
            RegisterIcon("CreateServiceReport", typeof(CreateServiceReportIcon));
            RegisterIcon("DataLoggers", typeof(DataLoggersIcon));
            RegisterIcon("Diagrams", typeof(DiagramsIcon));
            RegisterIcon("DriveAssistant", typeof(DriveAssistantIcon));
            RegisterIcon("EventLogger", typeof(EventLoggerIcon));
            RegisterIcon("Info", typeof(InfoIcon));
            RegisterIcon("Disconnect", typeof(DisconnectIcon));
            // ParameterList resolves to the same type as the LocicalParameter key above.
            RegisterIcon("ParameterList", typeof(LocicalParametersIcon));
            RegisterIcon("Macro", typeof(MacroIcon));
            RegisterIcon("MotorGray", typeof(MotorGrayIcon));
            RegisterIcon("MotorGrayReverted", typeof(MotorGrayRevertedIcon));
            RegisterIcon("MotorGreen", typeof(MotorGreenIcon));
            RegisterIcon("MotorGreenReverted", typeof(MotorGreenRevertedIcon));
            RegisterIcon("MotorRed", typeof(MotorRedIcon));
            RegisterIcon("Overview", typeof(OverviewIcon));
            RegisterIcon("ParameterBrowser", typeof(ParameterBrowserIcon));
            RegisterIcon("RegisterDrive", typeof(RegisterDriveIcon));
            RegisterIcon("Safety", typeof(SafetyIcon));
            RegisterIcon("SearchDriveService", typeof(SearchDriveServiceIcon));
            RegisterIcon("SystemInfo", typeof(SystemInfoIcon));
            RegisterIcon("Wizards", typeof(WizardsIcon));
        }
    }
}
