// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MonCtrlLib
{
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {

    }
}
