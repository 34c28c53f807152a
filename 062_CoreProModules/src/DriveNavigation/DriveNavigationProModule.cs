/*
 * Hosts the drive navigation feature as a workspace module. Initialize registers the view and one
 * shared manager with the Unity container, loads drives and builds the view model. When the OPC
 * plugin setting equals the True token, it also loads Bluetooth drives and hooks the
 * authentication callbacks, then puts the view in its region. Those callbacks change each listed
 * Bluetooth drive's connect flag and status text, and a finished authentication makes the device
 * the attached drive. SerializedState and StartUp save and restore file drives as module launches.
 * Initialize must run first, because every other member uses the manager and view model it
 * creates.
 */
using Core.Bluetooth;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.IniParsing;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.UserControls.NotificationBoxServices;
using Core.Lib.Utils;
using Core.Modules.DriveNavigation;
using Core.Modules.DriveNavigation.ViewModel;
using Core.Modules.ParameterBrowser;
using Core.UserControls.NotificationBoxServices;
using Unity;
using Unity.Lifetime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using CorePro.Modules.DriveNavigation.View;
using CorePro.Modules.DriveNavigation.ViewModel;
using Action = System.Action;

namespace CorePro.Modules.DriveNavigation
{
    public partial class DriveNavigationProModule : ModuleBase, IRefreshDrives
    {
        public override void Initialize()
        {
            Unity.RegisterType<IDriveNavigationView, DriveNavigationViewPro>();
            // Unity keeps a lifetime per registration: the concrete type is the one shared
            // manager, and both interfaces map to it.
            Unity.RegisterType<DriveNavigationManager>(new ContainerControlledLifetimeManager());
            Unity.RegisterType<IDriveNavigationManager, DriveNavigationManager>(new ContainerControlledLifetimeManager());
            // This registration has no lifetime manager, so Unity's default applies and resolving
            // this interface builds a new DriveNavigationManager rather than returning the shared
            // one.
            Unity.RegisterType<IDriveNavigationRegisterCallback, DriveNavigationManager>();

            // Resolving the concrete type returns the container-held instance, so the Bluetooth
            // calls below and ShutDown all use this same manager.
            driveNavigationManager = Unity.Resolve<DriveNavigationManager>();
            driveNavigationManager.LoadDrivesFromOpcServer();

            driveNavigationViewModel = Unity.Resolve<DriveNavigationProViewModel>();
            driveNavigationViewModel.Initialize();

            // Only an exact match with the True token turns on the Bluetooth branch; a missing or
            // different value skips it.
            string opcPlugin = iniFileHandler.Get(Constants.Tokens.DriveModules, Constants.Tokens.OpcPlugin);

            if (opcPlugin == Constants.Tokens.True)
            {
                // RefreshBluetoothDrives is the callback that hands the loaded collection to the
                // view model.
                driveNavigationManager.LoadBluetoothDrives(RefreshBluetoothDrives, true);

                driveNavigationManager.SubscribeToBluetoothEvents(ShowAuthenticationFailureNotification,
                    OnBluetoothDeviceAuthenticationStarts,
                    OnBluetoothDeviceAuthenticationEnds);
            }

            regionManager.Regions[Constants.Regions.DriveNavigationRegion].Add(driveNavigationViewModel.View);
            Unity.RegisterInstance(ModuleName, this as IModulePresentation);
            Unity.RegisterInstance<IParameterDataSourceManager>(driveNavigationViewModel);
            // The workspace manager gets a delegate rather than a string, so SerializedState is
            // rebuilt from the current drives each time the workspace reads it.
            workSpaceManager.Register(ModuleName, () => SerializedState);
        }

        public void RefreshBluetoothDrives(ObservableCollection<IBluetoothDrive> drives)
        {
            // Replaces the whole collection; the authentication handlers below iterate whatever
            // collection is set here.
            driveNavigationViewModel.BluetoothDevices = drives;
        }

        public void RefreshDrives()
        {
            // The null-conditional makes a refresh that arrives before Initialize do nothing.
            this.driveNavigationViewModel?.ReconnectDrives();
        }

        public void ShowAuthenticationFailureNotification(object sender, EventArgs e)
        {
            // If e is not the failure type, the drive lookup is skipped, but the error
            // notification below is still added.
            AuthenticationFailedEventArgs args = e as AuthenticationFailedEventArgs;

            if (args != null)
            {
                // Only the first drive whose scan index matches is updated; if none matches, no
                // status changes.
                IBluetoothDrive drive = driveNavigationViewModel.BluetoothDevices
                    .FirstOrDefault(x => x.ScannedDeviceIndex == args.SelectedDeviceIndex);

                if (drive != null)
                {
                    drive.IsConnectEnabled = null;
                    drive.ConnectedStatus = "Authentication Failed";
                }
            }

            // This is added on every call, even when no drive was found.
            driveNavigationViewModel.notificationBoxViewModel.AddMessage(new
                    NotificationBoxMessage(Constants.Misc.AuthenticationFailedNotification,
                MessageType.Error, DialogType.GeneralInfo), true);
        }

        public override void ShutDown()
        {
            if (driveNavigationManager != null)
            {
                driveNavigationManager.Dispose();
            }
        }

        public override string SerializedState
        {
            get
            {
                List<DriveNavigationFileExportItem> driveNavigationFileExportItems = new List<DriveNavigationFileExportItem>();
                string parameterBrowserState = null;

                // Only DriveNavigationDrive entries with a non-blank export module name and at
                // least one item are saved. For example, three drives (one with a blank name, one
                // with no items, one complete) give a list with one entry.
                foreach (IDriveNavigationDrive drive in driveNavigationViewModel.FileDrives)
                {
                    if (drive is DriveNavigationDrive driveNavigationItem)
                    {
                        if (String.IsNullOrWhiteSpace(driveNavigationItem.ExportModuleName))
                            continue;

                        if (driveNavigationItem.Items.Count > 0)
                        {
                            // The identifier comes from the first item only. Each entry holds its
                            // own serialized string, so the list is serialized with strings nested
                            // inside it.
                            ParameterBrowserState state = new ParameterBrowserState
                            {
                                DataSourceType = 1,
                                Identifier = driveNavigationItem.Items[0].ActionParameter1
                            };

                            parameterBrowserState = ClassSerializer.Serialize(state);

                            driveNavigationFileExportItems.Add(
                                new DriveNavigationFileExportItem
                                {
                                    ExportData = parameterBrowserState,
                                    ExportModule = driveNavigationItem.ExportModuleName
                                });
                        }

                    }
                }

                return ClassSerializer.Serialize(driveNavigationFileExportItems);
            }
        }

        /// <summary>
        /// Clears the file drives and silently relaunches each saved module with its export data.
        /// It returns null and leaves serialize unchanged.
        /// </summary>
        public override Core.Lib.Interface.IView StartUp(string serializedState, ref Func<string> serialize)
        {
            List<DriveNavigationFileExportItem> driveNavigationFileExportItems =
                (List<DriveNavigationFileExportItem>)ClassSerializer.Deserialize(serializedState, typeof(List<DriveNavigationFileExportItem>));

            driveNavigationViewModel.FileDrives.Clear();
            foreach (DriveNavigationFileExportItem driveNavigationFileExportItem in driveNavigationFileExportItems)
            {
                workSpaceManager
                    .LaunchModuleSilently(driveNavigationFileExportItem.ExportModule, driveNavigationFileExportItem.ExportData);
            }

            return null;
        }

        /// <summary>
        /// Sets IsConnectEnabled to null on every Bluetooth drive, whether or not a device came
        /// back.
        /// </summary>
        void OnBluetoothDeviceAuthenticationEnds(object e,
            BluetoothDeviceAuthenticationEndsEventArgs arg2)
        {

            foreach (var bluetoothDrive in this.driveNavigationViewModel.BluetoothDevices)
            {
                bluetoothDrive.IsConnectEnabled = null;
            }

            if (arg2.DeviceDrive != null)
            {
                // Invoke runs the conversion, the attach and the publish on the application's UI
                // thread, and the caller waits until they finish.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IDriveNavigationDrive driveNavigationDrive =
                        driveNavigationManager.ConvertBluetoothDriveToDriveNavigationDrive(arg2.DeviceDrive);

                    driveNavigationViewModel.AttachedDrive = driveNavigationDrive;
                    // The view model and the manager both get the same converted drive object.
                    driveNavigationManager.AttachedBluetoothDrive = driveNavigationDrive;

                    BluetoothDeviceAddedEvent bluetoothEvent = eventAggregator.GetEvent<BluetoothDeviceAddedEvent>();
                    DriveNotificationEventArgs driveNotificationEventArgs = new DriveNotificationEventArgs
                    {
                        IsBluetoothDrive = true
                    };

                    // Subscribers get only IsBluetoothDrive set to true, not the drive itself, so
                    // they must read the attached drive from elsewhere.
                    bluetoothEvent.Publish(driveNotificationEventArgs);
                });
            }
        }

        void OnBluetoothDeviceAuthenticationStarts(object e,
            BluetoothDeviceAuthenticationStartsEventArgs arg2)
        {

            // Every drive is disabled while authentication runs, and only the one whose scan index
            // matches gets the Authenticating status.
            foreach (var bluetoothDrive in this.driveNavigationViewModel.BluetoothDevices)
            {

                if (bluetoothDrive.ScannedDeviceIndex == arg2.SelectedDeviceIndex)
                {
                    bluetoothDrive.IsConnectEnabled = false;
                    bluetoothDrive.ConnectedStatus = "Authenticating";
                }
                else
                {
                    bluetoothDrive.IsConnectEnabled = false;
                }
            }
        }
    }
}
