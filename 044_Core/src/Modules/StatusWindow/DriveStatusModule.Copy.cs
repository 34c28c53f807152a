/*
 * Opens drive diagnosis windows in three ways. Initialize registers a navigation item whose
 * callback opens the window. StartUp rebuilds the window from a serialized channel and drive node.
 * Language changes rename the navigation item. Every opening path goes through
 * WindowActivator.ActivateWindow with the Diagnose resource key.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.UserControls.MessageWindowServices;
using System;
using Microsoft.Practices.Prism.Modularity;
using Core.UserControls.Dialogs;

namespace Core.Modules.StatusWindow
{
    public partial class DriveStatusModule : BaseModuleWithWindowActivator
    {
        public override bool CanClose()
        {
            return true;
        }

        public override void Initialize()
        {
            base.Initialize();
            AddDriveNavigationItem(Resources.LocalizationResources.Diagnose, ref _openDriveMessageNavigationItem, OpenDriveMessage);
        }

        /// <summary>
        /// Every path returns null, because any window is shown through WindowActivator instead of
        /// being returned as a view.
        /// </summary>
        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            StatusDriveDTO driveDTO;
            try
            {
                driveDTO = (StatusDriveDTO)ClassSerializer.Deserialize(serializedState, typeof(StatusDriveDTO));
            }
            catch (ClassSerializationException)
            {
                // When the saved state cannot be deserialized, the user sees a critical message
                // and no window opens.
                MessageWindow.Show(UserControls.MessageWindowServices.DialogType.CriticalInfo,
                    new DialogConfiguration(base.LocalizationProvider.GetTranslation(Resources.LocalizationResources.DriveNotFound),
                    base.LocalizationProvider.GetTranslation(Resources.LocalizationResources.ParameterDamaged)));
                return null;
            }

            IDrive driveData = (IDrive)DriveService.GetDrive(driveDTO.Channel, driveDTO.DriveNode);

            // If no drive matches the saved channel and node, nothing opens and no message is
            // shown.
            if (driveData == null)
            {
                return null;
            }

            WindowActivator.ActivateWindow<DriveStatusViewModel>(driveData.Name,
                driveData.Channel, driveData.DriveNode, Resources.LocalizationResources.Diagnose, null);

            return null;
        }

        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            base.OnLanguageChanging(sender, e);
            // After the base handling runs, the navigation item is relabelled so it uses the new
            // language.
            UpdateDriveNavigationItemName(Resources.LocalizationResources.Diagnose, ref _openDriveMessageNavigationItem);
        }
        void OpenDriveMessage(string name, int channel, int driveNode)
        {
            WindowActivator.ActivateWindow<DriveStatusViewModel>(name, channel, driveNode, Resources.LocalizationResources.Diagnose, null);
        }
    }
}
