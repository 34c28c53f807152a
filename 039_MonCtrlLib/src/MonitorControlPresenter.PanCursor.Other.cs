// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
using Core.Lib.BaseClass;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Abstractions;
using System.Threading;
using System.Windows.Forms;


namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        internal static object GetPanCursorResource()
        {
            return MonCtrlLib.Properties.Resources.cursor_pan;
        }

    }
}
