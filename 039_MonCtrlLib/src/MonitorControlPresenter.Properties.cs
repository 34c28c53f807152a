using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    /// <summary>
    /// Presenter for MonitorControl model
    /// </summary>
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {



        /// <summary>
        /// Gets current style of monitoring
        /// </summary>
        public IMonCtrlStyle MonCtrlStyle => _model.MonCtrlStyle;

        /// <summary>
        /// Gets and sets settings of monitoring
        /// </summary>
        public IMonitorSetting MonitorSettings
        {
            get => _model.MonitorSettings;
            set
            {
                _model.MonitorSettings = value;
                // The signals' buffers are rebuilt and a new data folder prepared after every
                // assignment, even when the same settings are set again.
                ReinitializeSignalData();
                ClearBuffers();
                InitializeLogFile();
            }
        }

        /// <summary>
        /// Gets or sets the list of signals that we need to monitor on selected port.
        /// </summary>
        /// <value>The signals.</value>
		public List<ISignal> Signals
        {
			get => _model.Signals;
            set => _model.Signals = value;
        }

        /// <summary>
        /// Gets or sets the list of arithmetic signals that we need to monitor.
        /// </summary>
        /// <value>The arithmetic signals.</value>
        public List<IArithmeticSignal> ArithmeticSignals
        {
            get => _model.ArithmeticSignals;
            set => _model.ArithmeticSignals = value;
        }


        /// <summary>
        /// Gets and sets the monitoring flag of the model, guarded by the mutex
        /// </summary>
        private bool IsMonitoring
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The mutex is released after reading, so the flag is never accessed by two
                // threads at once; it is not released if the read throws.
                _mutex.WaitOne();
                bool result = _model.IsMonitoring;
                _mutex.ReleaseMutex();
                return result;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Writes take the same mutex as reads.
                _mutex.WaitOne();
                _model.IsMonitoring = value;
                _mutex.ReleaseMutex();
            }
        }

		public int MaxNumberOfSignals => _model.MaxNumberOfSignals;

	}
}
