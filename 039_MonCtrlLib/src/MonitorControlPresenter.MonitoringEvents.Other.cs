// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using MonCtrlLib.Properties;
using Point = System.Drawing.Point;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        /// <summary>
        /// Returns ValidateSignal's answer unchanged and adds no test of its own.
        /// </summary>
        private bool IsSignalValid(ISignal signal)
        {
            return ValidateSignal(signal);
        }

        /// <summary>
        /// Raises MonitorUpdated with the view as sender, carrying the current state and the files
        /// on the monitor; with no subscriber nothing happens.
        /// </summary>
        private void RaiseMonitoringStarted()
        {
            if (MonitorUpdated != null)
            {
                var args = new MonitorUpdatedEventArgs
                {
                    MonitorState = _model.MonitorState,
                    FileNames = _model.FilesOnMonitor,
                };

                MonitorUpdated(_view, args);
            }
        }

        private void ResetMonitorUnits()
        {
            SetMonitorUnits(false);
        }

        /// <summary>
        /// Runs once before the type is first used, so every presenter instance shares the one
        /// image-folder mutex.
        /// </summary>
        static MonitorControlPresenter()
        {
            _signalPath = null;
            _imageFolderMutex = new Mutex();
        }
    }
}
