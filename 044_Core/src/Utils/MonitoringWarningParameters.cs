/*
 * Asks for confirmation before parameters are edited while monitoring runs, and returns Continue
 * at once if the monitor is idle. Otherwise it builds a message box from translated texts.
 * Normally that is a two-button warning whose message is split at a line break into two lines.
 * When polling is disabled, it is an OK-only notice instead. The box width comes from the drawn
 * size of the main message, and a margin is added to its height. Only a confirmed dialog that is
 * not information-only yields Continue, and every other outcome is Cancel.
 */
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.UserControls.Dialogs;
using Core.Utils.Interfaces;
using System;

namespace Core.Utils
{
    public class MonitoringWarningParameters
    {
        private const string LineBreakMarker = "{LINE_BREAK_MARKER}";

        public static MonitorWarningOptions ShowMonitoringParamEditWarning()
        {
            MonitorWarningOptions result = MonitorWarningOptions.Continue;
            if (!InstanceContainer.MonitorModuleInstance.IsMonitorRunning)
            {
                return result;
            }

            // From here on, Cancel is the default, so closing or declining the dialog keeps it.
            result = MonitorWarningOptions.Cancel;
            // Set only for the polling notice, so that pressing OK there still leaves the result
            // at Cancel.
            bool isInformationOnly = false;
            // Amount added to the box's existing height: 30 for the two-line warning and 0 for the
            // single-line polling notice.
            int heightMargin = 30;
            Core.Lib.Interface.DialogEnums.ButtonShowType buttonType = Core.Lib.Interface.DialogEnums.ButtonShowType.Both;
            string okText = (string)InstanceContainer.Localization.GetTranslation(L.Localization.ButtonContinue);
            string cancelText = (string)InstanceContainer.Localization.GetTranslation(L.Localization.ButtonCancel);
            string title = (string)InstanceContainer.Localization.GetTranslation(L.Localization.WarningMonitoringParametrizationTitle);
            string message = (string)InstanceContainer.Localization.GetTranslation(L.Localization.WarningMonitoringParametrizationMessage1);
            message = message.Replace(LineBreakMarker, Environment.NewLine);
            string subMessage1 = string.Empty;
            if (InstanceContainer.PollingDisabled)
            {
                // The polling notice replaces the warning entirely and leaves subMessage1 empty,
                // so MessageText2 stays blank.
                message = (string)InstanceContainer.Localization.GetTranslation(L.Localization.WarningMonitoringPollingDisabled);
                heightMargin = 0;
                buttonType = Core.Lib.Interface.DialogEnums.ButtonShowType.Ok;
                isInformationOnly = true;
            }
            else
            {
                message = (string)InstanceContainer.Localization.GetTranslation(L.Localization.WarningMonitoringParametrizationMessage1);
                message = message.Replace(LineBreakMarker, Environment.NewLine);
                // Splitting at '\n' separates the lines produced by the replaced markers. For
                // example, a translation "A{LINE_BREAK_MARKER}B" yields two parts, which become
                // MessageText and MessageText2. Any third part is dropped, and with no marker
                // Length is 1 and everything stays in message.
                string[] messages = message.Split('\n');
                if (messages.Length > 1)
                {
                    message = messages[0];
                    subMessage1 = messages[1];
                }
                heightMargin = 30;
            }

            TorvimexMessageBox msgBox = new TorvimexMessageBox();
            msgBox.DialogTitle = title;
            msgBox.DialogOkButtonText = okText;
            msgBox.DialogCancelButtonText = cancelText;
            msgBox.ShowButtons = buttonType;
            msgBox.MessageText = message;
            msgBox.MessageText2 = subMessage1;

            double width = 0;
            double height = 0;

            // Only the first message part is measured. The width is truncated to int for
            // DialogWidth, and the measured height is not used.
            msgBox.GetStringDrawingSizeRaw(message, out width, out height);

            msgBox.DialogWidth = (int)width;
            msgBox.DialogHeight = msgBox.DialogHeight + heightMargin;

            // ShowDialog returning true counts as confirmation, but with isInformationOnly set the
            // result remains Cancel.
            if (msgBox.ShowDialog() && !isInformationOnly)
            {
                result = MonitorWarningOptions.Continue;
            }
            return result;
        }
    }
}
