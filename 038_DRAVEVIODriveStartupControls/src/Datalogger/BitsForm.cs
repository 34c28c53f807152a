/*
 * Dialog around a 32-bit BitsEditor with OK and Cancel buttons: Value passes the mask in and out
 * as uint, and UpdateBitNames labels the bits from the given names.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.BitStatusControls;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
    /// <summary>
    /// Dialog that edits a 32-bit mask bit by bit, each bit named after the drive parameter's bit.
    /// </summary>
    public class BitsForm : Form
    {
        private readonly BitsEditor _editor = new BitsEditor { Dock = DockStyle.Fill };

        public BitsForm(IDSLoggerManager loggerManager)
        {
            _editor.LoggerManager = loggerManager;
            _editor.BitCount = 32;
            var ok = new System.Windows.Forms.Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new System.Windows.Forms.Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            AcceptButton = ok;
            CancelButton = cancel;
            // The Fill editor goes in first so it takes the room the two Bottom buttons leave.
            Controls.Add(_editor);
            Controls.Add(cancel);
            Controls.Add(ok);
        }

        public virtual uint Value
        {
            // The unchecked casts keep the bit pattern, so 0x80000000 is stored in the editor as
            // int.MinValue and reads back unchanged.
            get { return unchecked((uint)_editor.Value); }
            set { _editor.Value = unchecked((int)value); }
        }

        public virtual void UpdateBitNames(List<string> bitNames)
        {
            // Names past bit 31 are ignored; bits without a name keep their current text.
            for (int i = 0; i < bitNames.Count && i < _editor.BitCount; i++)
            {
                _editor[i].Text = bitNames[i];
            }
        }
    }
}
