/*
 * Bundles seven services the drive navigation view model needs into one object, set once in the
 * constructor and read through getter-only properties; the second class holds the menu group and
 * translation keys of the refresh entry.
 */
using Core.Lib.Interface;
using Core.Modules.DriveNavigation.View;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.DriveNavigation.ViewModel
{
    /// <summary>
    /// The services the drive navigation view model is built with, handed over in one piece.
    /// </summary>
    public class DriveNavigationViewModelContext
    {
        /// <summary>
        /// Stores each argument as given; no argument is checked for null.
        /// </summary>
        public DriveNavigationViewModelContext(DriveNavigationView moduleParent, IDriveService driveService, IEventAggregator eventAggregator,
            IBluetoothDriveNavigationViewModel bluetoothDriveNavigationViewModel, IDriveNavigationManager driveNavigationManager,
            IDriveNavigationViewModelAux driveNavigationViewModelAux, ILocalizationProvider localizationProvider)
        {
            ModuleParent = moduleParent;
            DriveService = driveService;
            EventAggregator = eventAggregator;
            BluetoothDriveNavigationViewModel = bluetoothDriveNavigationViewModel;
            DriveNavigationManager = driveNavigationManager;
            DriveNavigationViewModelAux = driveNavigationViewModelAux;
            LocalizationProvider = localizationProvider;
        }

        /// <summary>
        /// Getter-only, so the context cannot be changed after construction.
        /// </summary>
        public DriveNavigationView ModuleParent { get; }

        public IDriveService DriveService { get; }

        public IEventAggregator EventAggregator { get; }

        public IBluetoothDriveNavigationViewModel BluetoothDriveNavigationViewModel { get; }

        public IDriveNavigationManager DriveNavigationManager { get; }

        public IDriveNavigationViewModelAux DriveNavigationViewModelAux { get; }

        public ILocalizationProvider LocalizationProvider { get; }
    }

    /// <summary>Menu group and translation keys of the drive navigation's menu entry.</summary>
    internal static class DriveNavigationResources
    {
        /// <summary>
        /// The literal "File", the same menu group value as SharedResourceIds.File of the custom
        /// parameter browser.
        /// </summary>
        public const string DriveNavObject_File = "File";
        /// <summary>
        /// Built with nameof, so each key equals its constant's name.
        /// </summary>
        public const string DriveNavObject_RefreshDrives = nameof(DriveNavObject_RefreshDrives);
        public const string DriveNavObject_RefreshDrivesTtt = nameof(DriveNavObject_RefreshDrivesTtt);
    }
}
