/*
 * Adds a fault-logger entry for drives to the drive navigation and opens a window for the chosen
 * drive. Initialize registers the localized item for all drives with ItemActionDrive as its
 * callback. Each selection resolves a new view model, attaches it to the drive's channel and node,
 * and activates a window. StartUp rebuilds a view from serialized StatusDriveDTO parameters. The
 * language handler retitles the most recently opened window and relabels the navigation item.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Controls.DockSite.Interface;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.StatusWindow;
using Core.Utils;
using Unity;

namespace Core.Modules.FaultLogger
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class FaultLoggerModule : ModuleBase
    {
        private string Drive { get; set; }

        public override void Initialize()
        {
            driveNavigationManager.AddItemAndRegisterActionToAllDrives(InstanceContainer.Localization.GetTranslation("MDL_FAULTH_ENTRY"), ItemActionDrive);
            // Cached so that the language handler can pass the previous culture to ChangeLanguage.
            currentCulture = InstanceContainer.Localization.GetTranslation("MDL_CULTURE");
        }

        public override IView StartUp(string parameters, ref Func<string> serialize)
        {
            StatusDriveDTO context;

            try
            {
                context = (StatusDriveDTO)ClassSerializer.Deserialize(parameters, typeof(StatusDriveDTO));
            }
            catch (ClassSerializationException)
            {
                // Malformed parameters give a localized message and a null view, and serialize is
                // left unchanged.
                MessageBox.Show(InstanceContainer.Localization.GetTranslation("MDL_DATA_NICHT_KORREKT"));
                return null;
            }

            var viewmodel = container.Resolve<FaultLoggerViewModel>();

            viewmodel.AttachToDrive(context.Channel, context.DriveNode);

            // Hands the host a way to read the view model's current state later.
            serialize = () => viewmodel.SerializedState;

            return viewmodel.View;
        }

        private void ItemActionDrive(string item, int channel, int drivenode)
        {
            var viewmodel = container.Resolve<FaultLoggerViewModel>();
            viewmodel.AttachToDrive(channel, drivenode);
            // Drive and windowId hold only the latest selection, which is the one the language
            // handler retitles.
            Drive = item;

            // The window key is the module name followed by the translated title.
            windowId = GetWindow(InstanceContainer.Localization.GetTranslation("MDL_FAULTH_ENTRY") + " - " + item);

            windowManager.Activate(
                windowId,
                InstanceContainer.Localization.GetTranslation("MDL_FAULTH_ENTRY") + " - " + item,
                ModuleName,
                () => viewmodel.SerializedState,
                () => viewmodel.View,
                id => { });
        }

        private Guid GetWindow(string title)
        {
            return FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + title);
        }

        private void HandleLanguageUpdateEvent(object sender, LanguageChangedEventArgs e)
        {
            windowManager.SetTitle(InstanceContainer.Localization.GetTranslation("MDL_FAULTH_ENTRY") + " - " + Drive, windowId, ModuleName);
            // This runs before currentCulture is updated, so ChangeLanguage receives the old
            // culture.
            driveNavigationManager.ChangeLanguage(currentCulture, InstanceContainer.Localization.GetTranslation("MDL_FAULTH_ENTRY"));
            currentCulture = InstanceContainer.Localization.GetTranslation("MDL_CULTURE");
        }
    }
}
