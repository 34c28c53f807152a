/*
 * Opens status windows for drives. Initialize attaches a translated "current state" action to
 * every drive in the navigation, with OnDriveSelected as the handler. A selection builds a view
 * and a DriveStatusViewModel for that drive and activates a window whose id comes from the title.
 * StartUp rebuilds the same kind of view from a serialized StatusDriveDTO holding channel and
 * drive node. Both paths store the view model in the shared defaultViewModel, which the serialize
 * callbacks read when they are invoked. ChangeLanguage uses the stored Drive, WindowTitle and
 * navigationItemTitle to retitle the window and the navigation item.
 */
using System;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Utils;
using Core.Modules.StatusWindow.View;
using Core.Utils;
using Unity;

namespace Core.Modules.StatusWindow
{
    public partial class DriveStatusModule : ModuleBase
    {
        /// <summary>
        /// Set only by OnDriveSelected, and used by ChangeLanguage to build the translated tab
        /// title.
        /// </summary>
        private string Drive { get; set; }

        /// <summary>
        /// Holds the title in the language active at selection, so GetWindowId(WindowTitle) in
        /// ChangeLanguage yields the same id that Activate was given.
        /// </summary>
        private string WindowTitle { get; set; }

        #region Module

        public override void Initialize()
        {
            LocalizationProvider localization = InstanceContainer.Localization;

            // when a drive is selected, open its status window
            navigationCallback.AddItemAndRegisterActionToAllDrives(localization.GetTranslation("StrAktuellerZustand"), OnDriveSelected);
            // ChangeLanguage passes this stored text as the old title so the navigation item can
            // be found before it is renamed.
            navigationItemTitle = localization.GetTranslation("StrAktuellerZustand");
        }

        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            LocalizationProvider localization = InstanceContainer.Localization;
            StatusDriveDTO driveDto = null;
            StatusInfoView statusInfoView = null;

            try
            {
                driveDto = (StatusDriveDTO)ClassSerializer.Deserialize(serializedState, typeof(StatusDriveDTO));
            }
            catch (ClassSerializationException)
            {
                MessageBox.Show(localization.GetTranslation("MsgDeserializationError"));
                // On a deserialization failure the caller gets null and serialize is left
                // unchanged.
                return null;
            }

            statusInfoView = container.Resolve<StatusInfoView>();
            statusInfoView.ModuleName = ModuleName;

            var drive = (IDrive)driveService.GetDrive(driveDto.Channel, driveDto.DriveNode);
            defaultViewModel = new DriveStatusViewModel(statusInfoView, drive, eventAggregator, server);

            // Failures while attaching or loading device information are only logged, and the view
            // is still returned.
            try
            {
                defaultViewModel.AttachToDrive();
                defaultViewModel.InitDeviceInformation();
            }
            catch (Exception)
            {
                Logger.Instance.Debug("MsgLoadDeviceInformationError");
            }

            statusInfoView.IsActive = server.DriveConnected(drive.Channel, drive.DriveNode);

            // CurrentSerializeFunc reads defaultViewModel when it is called, so a later drive
            // selection changes what this callback returns.
            serialize = CurrentSerializeFunc;
            return statusInfoView;
        }

        /// <summary>
        /// Each selection replaces defaultViewModel, Drive and WindowTitle, so the serialize callbacks
        /// below act on the most recently selected drive.
        /// </summary>
        private void OnDriveSelected(string driveName, int channel, int driveNode)
        {
            LocalizationProvider localization = InstanceContainer.Localization;

            var view = container.Resolve<StatusInfoView>();
            view.ModuleName = ModuleName;

            var drive = (IDrive)driveService.GetDrive(channel, driveNode);
            Drive = driveName;

            defaultViewModel = new DriveStatusViewModel(view, drive, eventAggregator, server);
            defaultViewModel.AttachToDrive();
            defaultViewModel.InitDeviceInformation();

            view.IsActive = server.DriveConnected(channel, driveNode);

            string title = localization.GetTranslation("StrAktuellerZustand") + " | " + drive.Name;
            WindowTitle = title;

            // This local copy makes the shutdown lambda close the view model of this window, not
            // whichever one defaultViewModel holds when the window closes.
            var viewModel = defaultViewModel;

            // The window id is built from "StatusInfo" plus the translated title, so it depends on
            // both the language and the drive name.
            windowManager.Activate(GetWindowId(title), localization.GetTranslation("StrAktuellerZustand") + " | " + drive.Name, ModuleName, ActivationSerializeFunc, delegate
            {
                // return view
                return view;
            }, c => viewModel.ShutDown());
        }

        # endregion

        #region Callbacks

        private string CurrentSerializeFunc()
        {
            return (string)defaultViewModel.SerializedState;
        }

        private string ActivationSerializeFunc()
        {
            return (string)defaultViewModel.SerializedState;
        }

        private void SerializeCallback(Guid c)
        {
            defaultViewModel.ShutDown();
        }

        private Guid GetWindowId(string title)
        {
            return FactoryInstanceContainer.WindowHelper.GetWindowId("StatusInfo" + title);
        }

        // Update languages
        private void ChangeLanguage(object sender, LanguageChangedEventArgs languageChangedEventArgs)
        {
            LocalizationProvider localization = InstanceContainer.Localization;

            // change tab title in window manager
            windowManager.SetTitle(
                localization.GetTranslation("StrAktuellerZustand") + " | " + this.Drive,
                GetWindowId(WindowTitle),
                (string)this.ModuleName);

            navigationCallback.ChangeLanguage(navigationItemTitle, localization.GetTranslation("StrAktuellerZustand"));

            // update translatable labels
            if (defaultViewModel != null)
            {
                defaultViewModel.UpdateLanguages();
            }

            windowManager.UpdateLayout();
            navigationItemTitle = localization.GetTranslation("StrAktuellerZustand");
        }
        #endregion
    }
}
