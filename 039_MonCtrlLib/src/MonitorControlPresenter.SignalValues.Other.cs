// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MonCtrlLib
{
    /// <summary>
    /// Class MonitorControlPresenter.
    /// Implements the <see cref="MonCtrlLib.IMonitorControlPresenter" />
    /// </summary>
    /// <seealso cref="MonCtrlLib.IMonitorControlPresenter" />
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSignalValues()
        {
            if (_view == null)
                return;

            _view.comboSignalNum.Enabled = false;
            _view.comboSignalNum.Items.Clear();
            _view.comboSignalNum.Items.Add(Constants.ExtractSignalPosition);
            _view.comboSignalNum.Items.Add(Constants.ExtractSignalPosition);
            _view.comboSignalNum.Items.Add(Constants.ExtractSignalPosition);
            _view.comboSignalNum.SelectedIndex = 0;
        }
    }
}
