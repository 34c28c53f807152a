/*
 * Keeps a registry that tells the UI which modules and connection-type entries to show for a drive
 * and in what order, and passes icon requests on to an icon container. Each module name maps to a
 * unique integer position in one dictionary and may also map to a visibility predicate over
 * IUiDrive in a second one. The constructor fills both through RegisterModules, and callers can
 * add entries later through RegisterModuleVisibility. IsModuleVisible treats a name without a
 * position as hidden and a name without a predicate as always shown. Most predicates join a check
 * that the drive is not null and not a demo type with a path lookup in the drive adapter container
 * or a check of the drive's source type.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Safety;
using Core.UserControls.Dialogs;
using Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Services
{
    public class IconService : IIconService
    {
        /// <summary>
        /// GetModulePosition returns this for any name that was never registered; MODULE_HELP is
        /// also registered at 1000, so an unknown name and MODULE_HELP report the same position.
        /// </summary>
        private const int DEFAULT_POSITION = 1000;

        private readonly IDriveAdapterContainer driveAdapterContainer;
        private readonly IFsoSupportVerifier fsoSupportVerifier;
        private readonly IIconContainer iconContainer;
        private readonly ILocalizationProvider localizationProvider;
        /// <summary>
        /// Holds only non-null predicates, because RegisterModuleVisiblityValidator drops nulls; a
        /// name that has a position but no entry here is visible for every drive.
        /// </summary>
        private readonly Dictionary<string, Func<IUiDrive, bool>> modulesVisiblity;
        /// <summary>
        /// IsModuleVisible needs a name to be present here before it shows the module, and
        /// IsPositionTaken keeps every value in this dictionary distinct.
        /// </summary>
        private readonly Dictionary<string, int> modulePositions;

        public IconService(ILocalizationProvider localizationProvider, IDriveAdapterContainer driveAdapterContainer, IIconContainer iconContainer, IFsoSupportVerifier fsoSupportVerifier)
        {
            this.driveAdapterContainer = driveAdapterContainer;
            this.iconContainer = iconContainer;
            this.localizationProvider = localizationProvider;
            this.fsoSupportVerifier = fsoSupportVerifier;
            modulePositions = new Dictionary<string, int>();
            modulesVisiblity = new Dictionary<string, Func<IUiDrive, bool>>();
            // This runs last because the predicates it registers capture the adapter container,
            // the localization provider and the FSO verifier assigned above.
            RegisterModules();
        }

        /// <summary>
        /// The four icon getters pass their arguments straight to the icon container and add no
        /// checks of their own.
        /// </summary>
        public object GetDriveConnectionTypeIcon(IUiDrive drive, string automationIdPrefix)
        {
            return iconContainer.GetDriveConnectionTypeIcon(drive, automationIdPrefix);
        }

        public object GetDriveItemIconByName(string name)
        {
            return iconContainer.GetDriveItemIconByName(name);
        }

        public object GetIconToActiveDrive(IUiDrive drive, string automationIdPrefix)
        {
            return iconContainer.GetIconToActiveDrive(drive, automationIdPrefix);
        }

        public object GetIconToDrive(IUiDrive drive, string automationIdPrefix)
        {
            return iconContainer.GetIconToDrive(drive, automationIdPrefix);
        }

        public int GetModulePosition(string name)
        {
            if (!modulePositions.ContainsKey(name))
                return DEFAULT_POSITION;
            return modulePositions[name];
        }

        public bool IsModuleVisible(IUiDrive drive, string name)
        {
            //verify name and position defined. Fallback - Make module hidden.
            if (string.IsNullOrEmpty(name))
                return false;
            // A module exists for this method only through its position, so a predicate stored for
            // a name that has no position is never called.
            if (!modulePositions.ContainsKey(name))
                return false;
            //no validator - module is visible
            if (!modulesVisiblity.ContainsKey(name))
                return true;

            //validator
            var validator = modulesVisiblity[name];
            // This branch only runs if the dictionary holds a null value, and
            // RegisterModuleVisiblityValidator returns without storing when the validator is null.
            if (validator == null)
                return true;

            // The drive reaches the predicate as given, even when it is null; the predicates
            // registered in RegisterModules check for null before they read the drive.
            return validator(drive);
        }

        public bool IsPositionTaken(int position)
        {
            // Scans every registered position, so each registration costs time in proportion to
            // the number of modules already held.
            return modulePositions.Any(x => x.Value == position);
        }

        public void RegisterIcon(string identifier, Type iconType)
        {
            // An empty identifier or a null type is dropped silently and never reaches the icon
            // container.
            if (string.IsNullOrEmpty(identifier))
                return;
            if (iconType == default(Type))
                return;
            iconContainer.RegisterIcon(identifier, iconType);
        }

        public bool RegisterModuleVisibility(string identifier, int position, Func<IUiDrive, bool> validator = null)
        {
            // The check looks only at the position, not the name. DASHBOARD at 10 followed by
            // DASHBOARD at 15 succeeds and frees 10, but registering DASHBOARD again at 10 is
            // rejected. RegisterModules ignores the false result.
            if (IsPositionTaken(position))
                return false;
            modulePositions[identifier] = position;
            // A null validator leaves any predicate stored earlier for this name in place, so
            // registering again without one does not make a restricted module always visible.
            RegisterModuleVisiblityValidator(identifier, validator);
            return true;
        }

        public void RegisterModuleVisiblityValidator(string name, Func<IUiDrive, bool> validator)
        {
            if (string.IsNullOrEmpty(name))
                return;
            if (validator == null)
                return;
            // Replaces any earlier predicate for the name, and does not require the name to have a
            // position.
            modulesVisiblity[name] = validator;
        }

        private bool IsFsoSupportedByDrive(IUiDrive a, bool calledFromFsoSupport)
        {
            // Support must be defined for the drive first; without it the result is false, even on
            // a demo connection.
            if (!fsoSupportVerifier.IsFsoSupportDefined(a))
                return false;
            // The demo shortcut applies only when the caller passes true, as the DRIVE module
            // predicate does, and it skips the IsFsoSupported check.
            if (calledFromFsoSupport)
            {
                //Always show FSO on demo
                if (InstanceContainer.ConnectionOptions == ConnectionEnum.Demo)
                    return true;
            }
            if (!fsoSupportVerifier.IsFsoSupported(a))
                return false;
            return true;
        }

        /// <summary>
        /// Register Visibility and position of modules.
        /// </summary>
        private void RegisterModules()
        {
            //Dashboard
            RegisterModuleVisibility("DASHBOARD", 10);
            //Drive
            RegisterModuleVisibility(localizationProvider.GetTranslation("DRIVE"), 20, (a) => IsValidDriveItem(a) && IsFsoSupportedByDrive(a, true));
            //Devices
            RegisterModuleVisibility("DEVICES", 40, (a) => IsValidDriveItem(a) && ItemExist(a, driveAdapterContainer, AlxDriveItemAdapter.DEVICES_DRIVE_PATH));
            //Alx
            RegisterModuleVisibility("ALX", 60, (a) => IsValidDriveItem(a) && ItemExist(a, driveAdapterContainer, AlxDriveItemAdapter.ALX_DRIVE_PATH) && a.DriveProperties.APEngineVersion != 0);
            // Datalogger
            RegisterModuleVisibility("MODULE_DATALOGGER", 50, (a) => IsValidDriveItem(a) && ItemExist(a, driveAdapterContainer, AlxDriveItemAdapter.DATALOGGER_DRIVE_PATH) && a.DriveProperties.NumberOfDataloggers != 0);
            //Updates
            RegisterModuleVisibility("MODULE_UPDATE", 70, (a) => IsValidDriveItem(a) && ItemExist(a, driveAdapterContainer, AlxDriveItemAdapter.UPDATES_DRIVE_PATH));
            //Parameters
            RegisterModuleVisibility("MODULE_PARAMETERS", 80, (a) => IsValidDriveItem(a));
            //Language
            RegisterModuleVisibility("MODULE_LANGUAGE", 110, (a) => IsValidDriveItem(a) && ItemExist(a, driveAdapterContainer, "MODULE_LANGUAGE"));
            //Bluetooth
            RegisterModuleVisibility(localizationProvider.GetTranslation("MODULE_BLUETOOTH"), 120, (a) => IsValidDriveItem(a) && ItemExist(a, driveAdapterContainer, AlxDriveItemAdapter.BLUETOOTH_DRIVE_PATH));
            //Server
            RegisterModuleVisibility(localizationProvider.GetTranslation("MODULE_SERVER"), 130, (a) => IsValidDriveItem(a) && ItemExist(a, driveAdapterContainer, AlxDriveItemAdapter.MODBUS_DRIVE_PATH));
            //Client
            RegisterModuleVisibility(localizationProvider.GetTranslation("MODULE_CLIENT"), 131, (a) => IsValidDriveItem(a) && ItemExist(a, driveAdapterContainer, AlxDriveItemAdapter.CLIENT_DRIVE_PATH));
            //Options
            RegisterModuleVisibility("MODULE_OPTIONS", 140, IsValidDriveItem);
            //PART_NAVIGATOR
            RegisterModuleVisibility("PART_NAVIGATOR", 150, IsValidDriveItem);
            //FAULT_LOGGER
            RegisterModuleVisibility("PART_FAULTLOGGER", 160, IsValidDriveItem);
            //EVENT_LOGGER
            RegisterModuleVisibility("PART_EVENTLOGGER", 170, IsValidDriveItem);

            // The items that the modules add through the register callback, under the ids they
            // pass (the firmware loader registers its own, 190).
            RegisterModuleVisibility("FaultLoggerModule", 200, IsValidDriveItem);
            RegisterModuleVisibility("StrAktuellerZustand", 210, IsValidDriveItem);
            RegisterModuleVisibility("EnergyLoggerModule", 220, IsValidDriveItem);
            RegisterModuleVisibility("/GraphicalHost/WindowTitle", 230, IsValidDriveItem);
            // The key is the translated text at construction time, so a lookup with the
            // untranslated id finds no position and IsModuleVisible returns false.
            RegisterModuleVisibility(localizationProvider.GetTranslation("DriveWindowTitle"), 240, IsValidDriveItem);
            RegisterModuleVisibility("DriveNavigationBrowser", 250, IsValidDriveItem);
            RegisterModuleVisibility("BackupRestorePro", 260, IsValidDriveItem);
            RegisterModuleVisibility("BackupRestoreEntryModule", 261, IsValidDriveItem);
            RegisterModuleVisibility(localizationProvider.GetTranslation("DCS880_AssistantModule"), 270, IsValidDriveItem);
            RegisterModuleVisibility(localizationProvider.GetTranslation("DCTX80_ASSISTANT"), 271, IsValidDriveItem);
            RegisterModuleVisibility("/DrivesInstalledBase/CreateServiceReport", 280, IsValidDriveItem);
            RegisterModuleVisibility("/DrivesInstalledBase/DriveName_DIP", 281, IsValidDriveItem);
            RegisterModuleVisibility("/DrivesInstalledBase/DriveName_DIB", 282, IsValidDriveItem);
            RegisterModuleVisibility("/DrivesInstalledBase/DriveName_BLUETOOTHDRIVE", 283, IsValidDriveItem);
            RegisterModuleVisibility("DriveDisconnectionItem", 290, IsValidDriveItem);
            RegisterModuleVisibility("NextgenAp", 300, IsValidDriveItem);

            // IsAlxDrive also accepts API Evo source types, so these three assistant-control
            // entries appear for both Alx and API Evo drives, and they skip the demo-type check.
            RegisterModuleVisibility("MODULE_ASSISTANTCONTROLS_EVO", 180, IsAlxDrive);
            RegisterModuleVisibility("MODULE_ASSISTANTCONTROLS_ALL", 181, IsAlxDrive);
            RegisterModuleVisibility("MODULE_ASSISTANTCONTROLS", 182, IsAlxDrive);

            RegisterModuleVisibility("MODULE_HELP", 1000, IsValidDriveItem);
            // Needs only an API Evo source type; unlike most entries, it applies no demo-type
            // check.
            RegisterModuleVisibility("MODULE_API_EVO", 1001, IsApiEvoDrive);

            // With no predicate, the USB entry is shown for every drive, including a null or demo
            // one, as DASHBOARD is.
            RegisterModuleVisibility("DRIVE_CONNECTION_TYPE_USB", 90);
            RegisterModuleVisibility("DRIVE_CONNECTION_TYPE_COM", 100, (a) => IsValidDriveItem(a));
            // The source-type check runs first and returns false for a null drive through its
            // null-conditional access, before IsValidDriveItem reads Type; the three network
            // connection types share this one predicate.
            Func<IUiDrive, bool> visaNoxValidator = (drive) => IsDriveVisaNoxDrive(drive) && IsValidDriveItem(drive);
            RegisterModuleVisibility("DRIVE_CONNECTION_TYPE_NEW_CONNECTION", 500, visaNoxValidator);
            RegisterModuleVisibility("DRIVE_CONNECTION_TYPE_ETHERNET", 501, visaNoxValidator);
            RegisterModuleVisibility("DRIVE_CONNECTION_TYPE_GARROTRO", 502, visaNoxValidator);
        }

        /// <summary>
        /// Validate drive is not null and type is not demo
        /// </summary>
        private bool IsValidDriveItem(IUiDrive a)
        {
            return a != null && (!a.Type.Contains(AlxDriveTypeAdapter.DEMO) && !a.Type.Contains(AlxDriveTypeAdapter.DEMO_EVO));
        }

        private bool ItemExist(IUiDrive a, IDriveAdapterContainer DriveAdapterContainer, string PATH)
        {
            // Reads the drive's properties without a null check, so the predicates in
            // RegisterModules call it only after IsValidDriveItem has returned true, which rules
            // out null. The second argument passed to the container is always null here.
            return DriveAdapterContainer.ItemExist(a.DriveProperties, null, PATH) ;
        }

        /// <summary>
        /// IsApiEvoDrive, IsAlxDrive and IsDriveVisaNoxDrive return false for a null drive or null
        /// properties instead of throwing.
        /// </summary>
        private bool IsApiEvoDrive(IUiDrive a)
        {
            return a?.DriveProperties != null && a.DriveProperties.SourceType == DataSourceType.APIEvo;
        }

        /// <summary>
        /// Returns true for both Alx and APIEvo source types, so every API Evo drive also passes
        /// this check.
        /// </summary>
        private bool IsAlxDrive(IUiDrive a)
        {
            return a?.DriveProperties != null && (a.DriveProperties.SourceType == DataSourceType.Alx || a.DriveProperties.SourceType == DataSourceType.APIEvo);
        }
        private bool IsDriveVisaNoxDrive(IUiDrive a)
        {
            return a?.DriveProperties != null && a.DriveProperties.SourceType == DataSourceType.DriveVISANox;
        }
    } 
}
