using System;
using Core.Icons;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.StatusWindow;
using Microsoft.Practices.Prism.Modularity;
using Unity;

namespace Core.Modules.FaultLogger
{
    [Module(ModuleName = "FaultLoggerModule")]
    public partial class FaultLoggerModule : BaseModuleWithWindowActivator
    {
        public override void Initialize()
        {
            base.Initialize();
            this.IconService.RegisterIcon("FAULT_LOGGER_MODULE", typeof(EventLoggerIcon));
            // Subscribed before the main item is added, so drives found over Bluetooth after
            // startup still get the page.
            EventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(AddBluetoothDriveNavigationItem);
            AddDriveNavigationItem("FAULT_LOGGER_MODULE", ref mainDriveNavigationName, ActivateWindow);
        }
        //Because device can be interactivly added when it is discovered after app start,
        //item must be dynamically added to drive navigation
        private void AddBluetoothDriveNavigationItem(DriveNotificationEventArgs a)
        {
            string name = (string)LocalizationProvider.GetTranslation("FAULT_LOGGER_MODULE");
            // A missing translation adds no item at all, rather than an item with an empty label.
            if (!string.IsNullOrEmpty(name))
            {
                driveNavigationRegisterCallback.AddItemToBluetoothDrive("FAULT_LOGGER_MODULE", name, ActivateWindowBluetoothDrive);
                // Keeps the stored label in step with what was added, so a later language change
                // renames the right item.
                mainDriveNavigationName = name;
            }
        }

        /// <summary>
        /// Restores the page from saved drive state; returns null, so no page opens, when the state
        /// can't be read or no drive is attached.
        /// </summary>
        public override IView StartUp(string parameters, ref Func<string> serialize)
        {
            StatusDriveDTO state = null;
            try
            {
                // Any deserialization failure is swallowed, and a null view means nothing is
                // opened.
                state = (StatusDriveDTO)ClassSerializer.Deserialize(parameters, typeof(StatusDriveDTO));
            }
            catch
            {
                return null;
            }

            var viewmodel = this.Container.Resolve<FaultLoggerViewModel>();
            // If deserialization yields null without throwing, this line throws, because state is
            // not checked.
            viewmodel.AttachToDrive(state.Channel, state.DriveNode);


            if (viewmodel.AttachedToDrive())
            {
                // show only for  drive
                serialize = () => viewmodel.SerializedState;
                return viewmodel.View;
            }
            return null;
        }

        //this is used to start page in maximized state, driveWindowActivtor is in play only until virtual drive is registered
        //in app, and drive window is opened, now if we have multiply drives we have to provide drive state in order that we can activate window
        //before openned drive is registered
        private void ActivateWindow(string pageState, int channel, int driveNode)
        {
            this.WindowActivator.ActivateWindow<FaultLoggerViewModel>(pageState, channel, driveNode, "FAULT_LOGGER_MODULE");
        }

        //this is used to start page in maximized state, driveWindowActivtor is in play only until virtual bluetooth drive is registered
        //in app, and drive window is opened, now if we have multiply bluetooth drives we have to provide drive state in order that we can activate window
        //before openned drive is registered
        private void ActivateWindowBluetoothDrive(string pageState, int channel, int driveNode, bool defaultOfflineMode = false)
        {
            // Always passes true, so defaultOfflineMode is ignored.
            this.WindowActivator.ActivateWindowBluetoothDrive<FaultLoggerViewModel>(pageState, channel, driveNode, "FAULT_LOGGER_MODULE", true);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            base.OnLanguageChanging(sender, e);
            // Renames the menu item to the new language and updates the stored label through ref.
            base.UpdateDriveNavigationItemName("FAULT_LOGGER_MODULE",ref mainDriveNavigationName);
        }
    }
}
