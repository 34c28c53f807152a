using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Modules.DriveNavigation;
using Core.UserControls.Dialogs;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace Core.Utils
{
    /// <summary>
    /// Holds application-wide shared state in static properties. Nothing here is initialized, so
    /// each reference stays null and each flag false until startup code assigns it.
    /// </summary>
    public static class InstanceContainer
    {
        /// <summary>
        /// Base file name of the user manual, without extension.
        /// </summary>
        public const string UserManualName = "Drive_Composer_PC_Tool_user_manual";

        /// <summary>
        /// Represents the active drive service associated with the current context.
        /// Provides access to the <see cref="IActiveDriveService"/> instance used for managing 
        /// operations related to the active drive.
        /// </summary>
        public static IActiveDriveService ActiveDriveService { get; set; }

        /// <summary>
        /// Gets or sets the connection options selected by the user for managing drive connections.
        /// </summary>
        public static ConnectionEnum ConnectionOptions { get; set; }

        /// <summary>
        /// Gets or sets the currently selected option for configuring connections 
        /// to offline virtual drives or physical drives.
        /// </summary>
        public static ConnectionEnum OfflineVirtualDrivesSelected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the toolbar is disabled.
        /// </summary>
        public static bool DisableToolBar { get; set; }

        /// <summary>
        /// Represents the collection of drive languages supported by the system.
        /// </summary>
        public static IDriveLanguages DriveLanguages { get; set; }

        /// <summary>
        /// Gets or sets the drive navigation manager instance.
        /// </summary>
        public static IDriveNavigationManager DriveNavigationInstance { get; set; }

        /// <summary>
        /// Gets or sets the event aggregator instance used for publishing and subscribing 
        /// to application events.
        /// </summary>
        public static IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the application is in the process 
        /// of closing.
        /// </summary>
        public static bool IsClosing { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a firmware update is currently 
        /// in progress.
        /// </summary>
        public static bool IsFirmwareUpdateInProgress { get; set; }

        /// <summary>
        ///  Gets or sets a value indicating whether the self-signed certificate error message has been displayed.
        /// </summary>
        public static bool IsSelfSignedCertificateErrorMessageShown { get; set; }

        /// <summary>
        /// Provides access to the localization services for retrieving localized
        /// messages and resources.
        /// </summary>
        public static LocalizationProvider Localization { get; set; }

        /// <summary>
        /// Provides access to the monitor helper instance.
        /// </summary>
        public static MainViewHelper MonitorHelper { get; set; }

        /// <summary>
        /// Gets or sets the instance of the monitor module to manage 
        /// monitoring functionality.
        /// </summary>
        public static IMonitorModuleInstance MonitorModuleInstance { get; set; }

        /// <summary>
        /// Gets or sets an updater responsible for managing and updating parameters.
        /// </summary>
        public static ParameterUpdater ParameterUpdater { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether polling is disabled.
        /// </summary>
        public static bool PollingDisabled { get; set; }

        /// <summary>
        /// Gets or sets the polling interval.
        /// </summary>
        public static int PollingInterval { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the closing dialog should be suppressed.
        /// </summary>
        public static bool SupressClosingDialog { get; set; }

        /// <summary>
        /// Gets or sets the unity container for dependency injection and service registration.
        /// </summary>
        public static IUnityContainer UnityContainer { get; set; }


    }
}
