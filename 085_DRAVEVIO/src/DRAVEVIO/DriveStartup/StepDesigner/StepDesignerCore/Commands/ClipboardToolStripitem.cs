/*
 * A menu item bound to a clipboard handler that can be swapped: a click passes the current handler
 * to the click action, and refreshing hands the item and handler to the refresh callback to set
 * its state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.StepDesigner.Core.Api.Clipboard;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands
{
    public class ClipboardToolStripitem : ToolStripMenuItem
    {
        private readonly Action<IClipboardHandler,ClipboardToolStripitem> onRefresh;
        private IClipboardHandler _handler;

        public ClipboardToolStripitem(string menuCaption, Image img, Action<IClipboardHandler> onClick, Action<IClipboardHandler, ClipboardToolStripitem> onRefresh) : base(menuCaption, img)
        {
            this.onRefresh = onRefresh; 
            Click += (s, e) => onClick.Invoke(_handler);
        }

        public void Refresh(IClipboardHandler handler)
        {
            _handler = handler;
            Refresh();
        }

        public void Refresh() {
            if (_handler != null)
            {
                onRefresh.Invoke(_handler, this);
            }
            else
            {
                // With no handler set, the item is disabled instead of calling the callback with
                // null.
                Enabled = false;
            }
        }
    }
}
