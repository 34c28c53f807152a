/*
 * Shows a monitoring warning dialog only while the monitor module reports that it is running, and
 * returns whatever option that dialog yields. Otherwise it returns NoOperation and shows no UI.
 * The dialog text comes from five translations looked up through the shared instance container.
 */
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.UserControls.Dialogs;
using Core.Utils.Interfaces;

namespace Core.Utils
{
    public class MonitoringWarningBackupRestore
    {
        public static MonitorWarningOptions ShowMonitoringWarning()
        {
            MonitorWarningOptions result;
            if (InstanceContainer.MonitorModuleInstance.IsMonitorRunning)
            {
                // Each translation result is cast to string, so a non-string translation throws
                // InvalidCastException, while null passes through.
                string title = (string)InstanceContainer.Localization.GetTranslation(L.Localization.WarningMonitoringParametrizationTitle);
                string message = (string)InstanceContainer.Localization.GetTranslation(L.Localization.WarningMonitoringParametrizationMessage1);
                string subMessage1 = (string)InstanceContainer.Localization.GetTranslation(L.Localization.WarningMonitoringParametrizationMessage2);
                string subMessage2 = (string)InstanceContainer.Localization.GetTranslation(L.Localization.WarningMonitoringBackupRestore3);
                string subMessage3 = (string)InstanceContainer.Localization.GetTranslation(L.Localization.WarningMonitoringBackupRestore4);
                // The strings are passed with the fourth and fifth lookups first and the title
                // last, so keep this order if the dialog's signature changes; its returned option
                // becomes the result unchanged.
                result = new MonitoringWarningDialog().ShowDialog(subMessage2, subMessage3, message, subMessage1, title);
            }
            else
            {
                // With monitoring idle, the caller gets NoOperation without any dialog.
                result = MonitorWarningOptions.NoOperation;
            }
            return result;
        }
    }
}
