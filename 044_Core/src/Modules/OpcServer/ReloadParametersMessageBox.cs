/*
 * Shows a localized two-line prompt asking the operator to restart after a parameter reload, and
 * reports the choice as a bool. The dialog width comes from the measured size of the message. The
 * dialog is built and shown synchronously on the UI thread, and the result is captured in a local,
 * so Show returns only after the operator answers.
 */
using System.Runtime.CompilerServices;
using System;
using Core.UserControls.Dialogs;

namespace Core.Modules.OpcServer
{
    /// <summary>
    /// ReloadParametersMessageBox asks the operator to restart after parameters have been reloaded
    /// </summary>
    public class ReloadParametersMessageBox
    {
        /// <summary>
        /// Show the messagebox
        /// </summary>
        /// <param name="title">message box title</param>
        /// <returns>true when the operator chooses to restart now</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Show(string title)
        {
            // Returns true only when the operator chooses restart now; restart later or closing
            // the dialog gives false.
            string tit;
            string msg;
            int w;
            bool reload;
            // These start at zero and are filled in by the measurement below.
            double ans_width = 0;
            double ans_height = 0;
            reload = false;
            if (string.IsNullOrEmpty(title))
            {
                tit = Core.Utils.InstanceContainer.Localization.GetTranslation("");
            }
            else
            {
                tit = title;
            }

            // Two localized sentences are joined by a period and a newline, so the dialog shows
            // them on separate lines.
            msg =
                $"{Core.Utils.InstanceContainer.Localization.GetTranslation(RuntimeHelperLocalizer.Instance.get_RHMsg135_ForReloadedParametersToTakeEffectTheMachineneedsToBeRebooted())}.\n{Core.Utils.InstanceContainer.Localization.GetTranslation(RuntimeHelperLocalizer.Instance.get_RHMsg136_DoYouWantToUploadAllParametersAgain())}";
            // Measures how large the message text would be when drawn, so the dialog can be sized
            // to fit it.
            Core.Lib.Extensions.ExtensionMethods.GetStringDrawingSize(msg, out ans_width, out ans_height);
            try
            {
                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // value, so 523.5 becomes 524. NaN or a value out of range throws, and the width
                // then falls back to 400.
                w = Convert.ToInt32(ans_width);
            }
            catch
            {
                w = 400;
            }

            // The synchronous UI-thread call keeps reload from being read before the delegate has
            // assigned it.
            Core.Utils.ThreadUtil.ExecuteInUiThreadSynchronous(delegate
            {
                TorvimexMessageBox torvimexMessageBox = new TorvimexMessageBox();
                torvimexMessageBox.DialogTitle = tit;
                torvimexMessageBox.DialogOkButtonText =
                    Core.Utils.InstanceContainer.Localization.GetTranslation(RuntimeHelperLocalizer.Instance.get_RHMsg8556_RestartNow());
                torvimexMessageBox.DialogCancelButtonText =
                    Core.Utils.InstanceContainer.Localization.GetTranslation(RuntimeHelperLocalizer.Instance.get_RHMsg8630_RestartLater());
                torvimexMessageBox.MessageText = msg;
                torvimexMessageBox.ShowButtons = Core.Lib.Interface.DialogEnums.ButtonShowType.Both;
                torvimexMessageBox.DialogCanResizeWithGrip = true;
                torvimexMessageBox.DialogWidth = w;
                // The bool from ShowDialog is written to the captured local reload, which Show
                // then returns.
                reload = torvimexMessageBox.ShowDialog();
            });

            return reload;
        }
    }
}
