/*
 * Adds a translated menu entry that opens one assistant window per drive. On the first request it
 * builds the window and reuses it after that. Opening a window registers its view with Drives
 * under a window id and subscribes to that drive's connection events; closing it unsubscribes and
 * removes the view. Connection events switch the view between active and inactive, or close the
 * assistant when the connection shuts down. A language change retitles the menu entry and every
 * open window.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using DCTx80_Assistant.View;
using DCTx80_Assistant.ViewModel;
using System;
using System.Runtime.CompilerServices;
using Core.Utils;
using Microsoft.Practices.Prism.Modularity;


namespace DCTx80_Assistant
{
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("MenubarModule")]
    [Module(ModuleName = "DCTx80_AssistantModule")]
    public partial class DCTx80_AssistantModule : ModuleBase
    {
        /// <summary>
        /// Stores the loaded source in ParameterSource, so the field holds whichever drive was
        /// attached or detached most recently. When Load returns null, no handler is subscribed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AttachToDrive(int channel, int drivenode)
        {
            ParameterSource = ParameterRepository.Load(channel, drivenode);
            if (ParameterSource != null)
            {
                ParameterSource.ConnectionChanged += OnConnectionChanged;
            }
        }

        /// <summary>
        /// Looks up the source again by channel and node instead of using ParameterSource, then
        /// removes the handler only if a source is found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeAttachFromDrive(int channel, int drivenode)
        {
            ParameterSource = ParameterRepository.Load(channel, drivenode);
            if (ParameterSource != null)
            {
                ParameterSource.ConnectionChanged -= OnConnectionChanged;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialize()
        {
            base.Initialize();
            // The translated title is kept in GeneratedMenubarTitle because LanguageChanged passes
            // this old text to MenuBarManager.ChangeLanguage when it swaps in a new translation.
            var menubarTitle1 = FactoryInstanceContainer.Localization.GetTranslation("DCTX80_ASSISTANT");
            GeneratedMenubarTitle = menubarTitle1;

            // The menu calls ShowDCTx80_Assistant with the title, channel and node of the chosen
            // drive.
            MenuBarManager.AddItemAndRegisterActionToAllDrives(menubarTitle1, ShowDCTx80_Assistant);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWindowClosed(Guid windowGuid)
        {
            // Called by WindowManager as the close callback given in ActivateView. If the guid
            // matches no drive item, it logs an error and returns, leaving the handler subscribed
            // and the view registered.
            var drive1 = Drives.GetDriveItem(windowGuid);
            if (drive1 == null)
            {
                Logger.Instance.Error(this.ModuleName + "H");
                return;
            }
            // Channel and node are read from the drive item before RemoveView drops that entry.
            DeAttachFromDrive(drive1.Channel, drive1.DriveNode);
            Drives.RemoveView(windowGuid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // Events arrive for any attached drive, and only drives with a registered view are
            // handled.
            var view1 = Drives.GetView(e.Channel, e.Node);
            if (view1 == null)
            {
                return;
            }
            if (e.EventType == ConnectionEventType.ConnectedStatusChanged)
            {
                // A disconnected drive keeps its window open, but the view is marked inactive.
                view1.IsActive = e.IsConnected;
            }
            else if (e.EventType == ConnectionEventType.ConnectionShutdown)
            {
                // On shutdown the view model closes its own window. If the DataContext is some
                // other type, nothing happens.
                var assistantVM = view1.DataContext as DCTx80_AssistantViewModel;
                if (assistantVM != null)
                {
                    assistantVM.CloseAssitantWindow();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private IView CreateAssistantView(int driveChannel, int drivenode)
        {
            // Returns null when the view model's Initialize fails. ShowDCTx80_Assistant then skips
            // attaching and activating, so nothing is registered in Drives.
            var view1 = default(AssistantView);
            var assistantVM1 = default(DCTx80_AssistantViewModel);
            var windowGuid1 = default(Guid);

            view1 = Unity.UnityContainerExtensions.Resolve<AssistantView>(this.Container);
            view1.ModuleName = this.ModuleName;
            view1.IsActive = true;
            assistantVM1 = Unity.UnityContainerExtensions.Resolve<DCTx80_AssistantViewModel>(this.Container);
            assistantVM1.View = view1;
            assistantVM1.ModuleName = this.ModuleName;
            assistantVM1.Channel = driveChannel;
            assistantVM1.DriveNode = drivenode;
            if (!assistantVM1.Initialize())
            {
                return null;
            }
            // The window id comes from the module name plus the view model's drive address. The
            // view is registered only after this succeeds, so Drives.GetView finds it on later
            // requests.
            windowGuid1 = FactoryInstanceContainer.WindowHelper.GetWindowId(this.ModuleName + assistantVM1.DriveAddress);
            view1.DataContext = assistantVM1;
            Drives.AddView(driveChannel, drivenode, windowGuid1, view1);
            return view1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            var translation1 = default(string);

            translation1 = FactoryInstanceContainer.Localization.GetTranslation("DCTX80_ASSISTANT");
            MenuBarManager.ChangeLanguage(GeneratedMenubarTitle, translation1);
            GeneratedMenubarTitle = translation1;
            foreach (var driveItem in Drives.DriveItems)
            {
                // Builds the same title format as ActivateView, for example translation
                // "Assistant" with channel 1 and node 3 gives "Assistant 1.3".
                var newTitle = translation1 + string.Concat(new string[] { " ", driveItem.Channel.ToString(), ".", driveItem.DriveNode.ToString(), "" });
                WindowManager.SetTitle(newTitle, driveItem.WindowGuid, this.ModuleName);
                // Drive items without a view are still retitled, but they have no view model to
                // update.
                if (driveItem.View == null)
                {
                    continue;
                }
                if (driveItem.View.DataContext is DCTx80_AssistantViewModel assistantVM)
                {
                    assistantVM.UpdateLanguage();
                }
            }
            // The layout is refreshed once, after all titles have changed.
            WindowManager.UpdateLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowDCTx80_Assistant(string menubarTitle, int channel, int drivenode)
        {
            IView view1;
            IUiDrive drive1;
            // Checks that the drive exists and is connected before any view is created. Each
            // failure shows a message box and stops.
            drive1 = DriveService.GetDrive(channel, drivenode);
            if (drive1 == null)
            {
                Logger.Instance.Error(string.Format(this.ModuleName + "drive doesn't exist.", channel, drivenode));
                DCTx80_AssistantViewModel.ShowMessageBox(string.Format(InstanceContainer.Localization.GetTranslation("NO_DRIVE"), channel, drivenode));
                return;
            }
            if (!drive1.IsConnected)
            {
                DCTx80_AssistantViewModel.ShowMessageBox(FactoryInstanceContainer.Localization.GetTranslation("DRIVE_NOT_CONNECTED"));
                return;
            }
            view1 = Drives.GetView(channel, drivenode);
            // An existing view is only brought forward, so AttachToDrive runs only when a new view
            // is created. This gives one subscription per open window.
            if (view1 != null)
            {
                ActivateView(view1, channel, drivenode);
            }
            else
            {
                var assistantView = CreateAssistantView(channel, drivenode);
                if (assistantView != null)
                {
                    AttachToDrive(channel, drivenode);
                    ActivateView(assistantView, channel, drivenode);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivateView(IView view, int i, int o)
        {
            DriveItem drive1;
            string s1;

            if (view != null)
            {
                // Needs the drive item that CreateAssistantView registered through Drives.AddView.
                // Without it, an error is logged and no window is shown.
                drive1 = Drives.GetDriveItem(i, o);
                if (drive1 == null)
                {
                    Logger.Instance.Error(this.ModuleName + "PMGtZ8mLZzPUNMBeoJa");
                }
                else
                {
                    s1 = FactoryInstanceContainer.Localization.GetTranslation("DCTX80_ASSISTANT") + string.Concat(new string[] { " ", i.ToString(), ".", o.ToString(), "" });
                    // WindowManager receives callbacks rather than values for the serialized state
                    // and the view, plus OnWindowClosed to run when the window closes.
                    WindowManager.Activate(drive1.WindowGuid, s1, this.ModuleName, () => this.SerializedState, () => view, OnWindowClosed, (string)null);
                }
            }
            else
            {
                Logger.Instance.Error(this.ModuleName + "PrlYqdRRTDWFgT0b1hf");
            }
        }
    }
}
