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
        /// Gets and sets current progress position; the model keeps it in %
        /// </summary>
        private int Progress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A negative model value maps to -1, as does a missing port object below.
                if (_model.Progress < 0d)
                    return -1;
                if (_model.Progress > 100d)
                {
                    if (_view == null)
                        return -1;
                    // Above 100 % the result is one more than BytesToRead, so it stays above the
                    // in-range maximum.
                    return _view.Port.BytesToRead + 1;
                }
                if (_view == null)
                    return -1;
                // Converts percent to a byte position, e.g. 25 % of 400 bytes gives 100.
                return (int)(_model.Progress * (_view.Port.BytesToRead / 100d));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_view == null)
                    return;
                // Stores the position as percent of BytesToRead; with BytesToRead at 0 the double
                // division gives infinity or NaN instead of throwing.
                _model.Progress = 100d * value / _view.Port.BytesToRead;
            }
        }

        /// <summary>
        /// Gets and sets current progress position; the model keeps it in %
        /// </summary>
        private int ProgressP
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_model.ProgressP < 0d)
                    return -1;
                if (_model.ProgressP > 100d)
                {
                    if (_view == null)
                        return -1;
                    // Same mapping as Progress, applied to the model's ProgressP.
                    return _view.Port.BytesToRead + 1;
                }
                if (_view == null)
                    return -1;
                return (int)(_model.ProgressP * (_view.Port.BytesToRead / 100d));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_view == null)
                    return;
                _model.ProgressP = 100d * value / _view.Port.BytesToRead;
            }
        }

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
                // Position, graph and signals are refreshed after every assignment, even when the
                // same settings are set again.
                setPosition();
                RefreshView();
                updateSignals();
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

        /// <summary>
        /// Gets the sign cursor, created from the resources on first use
        /// </summary>
        private Cursor SignCursor
        {
            get
            {
                // The cursor is created once and cached on the model; later calls return the same
                // instance. The stream is disposed right after the cursor is built from it.
                if (_model.SignCursor == null)
                {
                    using (MemoryStream memoryStream = new MemoryStream(Properties.Resources.SignCursor))
                    {
                        _model.SignCursor = new Cursor(memoryStream);
                    }
                }

                return _model.SignCursor;
            }
        }
	}
}
