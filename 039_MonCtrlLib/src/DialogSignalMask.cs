// The bit mask dialog of a signal (the legend's column 3), written from 035's MonitorSettingsForm, which opens at
// the same click: one box per bit of the signal's Mask (named by its BitNames where given), bits 16-31 disabled
// for 16-bit types; OK writes the ticked bits back as the mask, Cancel leaves it. 035 reads its texts by number
// (hidden): only the OK/Cancel texts this assembly looks up elsewhere are given.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MonCtrlLib
{
    internal class DialogSignalMask : Form, IDialogSignalMask
    {
        private readonly ISignal signal;
        private readonly CheckBox[] bitBoxes = new CheckBox[32];

        internal DialogSignalMask(IMonitorControl control, int index)
        {
            signal = control.Signals[index];
            Panel bitsPanel = new Panel { BorderStyle = BorderStyle.Fixed3D, Location = new Point(12, 13), Size = new Size(760, 221) };
            // Four columns of eight, bit 0 at the bottom right as in 035's form.
            for (int i = 0; i < bitBoxes.Length; i++)
            {
                bitBoxes[i] = new CheckBox { Location = new Point(559 - i / 8 * 179, 182 - i % 8 * 21), Size = new Size(172, 24) };
                if (signal.BitNames != null && i < signal.BitNames.Count && signal.BitNames[i] != "")
                    bitBoxes[i].Text = signal.BitNames[i];
                // Box i mirrors bit i of the stored mask.
                bitBoxes[i].Checked = (signal.Mask & (1U << i)) != 0U;
                bitBoxes[i].Enabled = i < 16 || (signal.ParDataType != ParDataType.U16 && signal.ParDataType != ParDataType.I16);
                bitsPanel.Controls.Add(bitBoxes[i]);
            }
            Button okButton = new Button { Location = new Point(191, 240), Size = new Size(75, 23), Text = MonitorControl.GetLangString("btnOk") };
            Button cancelButton = new Button { Location = new Point(560, 240), Size = new Size(75, 23), Text = MonitorControl.GetLangString("btnCancel") };
            Button selectAllButton = new Button { Location = new Point(778, 63), Size = new Size(75, 23) };
            Button clearAllButton = new Button { Location = new Point(778, 171), Size = new Size(75, 23) };
            okButton.Click += OkButton_Click;
            cancelButton.Click += (s, e) => Close();
            selectAllButton.Click += (s, e) => SetAll(true);
            clearAllButton.Click += (s, e) => SetAll(false);
            Text = signal.Name;
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            ClientSize = new Size(861, 269);
            Controls.AddRange(new Control[] { clearAllButton, selectAllButton, cancelButton, okButton, bitsPanel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
        }

        // Every box, disabled ones included; it takes effect only when OK builds the mask.
        private void SetAll(bool value)
        {
            foreach (CheckBox box in bitBoxes)
                box.Checked = value;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            uint mask = 0U;
            for (int i = 0; i < bitBoxes.Length; i++)
                if (bitBoxes[i].Checked)
                    mask |= 1U << i;
            signal.Mask = mask;
            Close();
        }
    }
}
