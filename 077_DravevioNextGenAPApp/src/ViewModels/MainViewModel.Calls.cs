using System;
using System.ComponentModel;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.App.ViewModels
{
    // Members the pieces call that no piece of this build declares: the first ones as the other
    // build of the view model (005) writes them, the others written from their callers.
    public partial class MainViewModel
    {
        internal static byte GetMajorVersion(uint version)
        {
            return BinaryHelper.GetMajor(version);
        }

        internal static MessageBoxResult ShowMessageBox(object text, object caption, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageBox.Show((string)text, (string)caption, button, image);
        }

        internal static object GetLogger()
        {
            return Logger.Instance;
        }

        internal static void LogError(object logger, object message)
        {
            ((ICustomLogger)logger).Error(typeof(MainViewModel), (string)message);
        }

        internal static void LogError(object logger, object details, object message)
        {
            ((ICustomLogger)logger).Error(typeof(MainViewModel), (string)message + Environment.NewLine + (string)details);
        }

        internal static object GetExceptionMessage(Exception exception) => exception.Message;

        internal static object GetExceptionDetails(Exception exception) => exception.ToString();

        internal static object GetResourceString(int id) => p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(id);

        /// <summary>
        /// The value update worker has stopped; an error it ended with is logged, since nothing
        /// else sees it.
        /// </summary>
        private void _downloadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                LogError(GetLogger(), GetExceptionDetails(e.Error), GetExceptionMessage(e.Error));
            }
        }
    }
}
