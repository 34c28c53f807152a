// The chart settings dialog, written from 035's InspectorForm (PropertyInspector), which its chart-settings step
// shows: the style in a property grid, each edit repainting the monitor at once; one button closes keeping the
// edits, the other takes back the style as it was when shown (this version's Clone/Restore, 035's
// CaptureAppearance/ApplyAppearance), repaints and closes. 035 reads its texts by number (hidden): none given.
using System.Drawing;
using System.Windows.Forms;

namespace MonCtrlLib
{
    internal class DialogChartSetting : Form, IDialogChartSetting
    {
        private readonly PropertyGrid propertyGrid = new PropertyGrid { Location = new Point(11, 20), Size = new Size(514, 396) };
        private IMonitorControl monitorControl;
        private IMonCtrlStyle savedStyle;

        internal DialogChartSetting()
        {
            Button closeButton = new Button { Location = new Point(352, 432), Size = new Size(75, 23) };
            Button restoreButton = new Button { Location = new Point(449, 432), Size = new Size(75, 23) };
            propertyGrid.PropertyValueChanged += (s, e) => monitorControl.Invalidate(true);
            closeButton.Click += (s, e) => Close();
            restoreButton.Click += (s, e) =>
            {
                if (propertyGrid.SelectedObject is IMonCtrlStyle style)
                {
                    style.Restore(savedStyle);
                    monitorControl.Invalidate(true);
                    Invalidate(true);
                }
                // Reassigned so the grid shows the restored values.
                propertyGrid.SelectedObject = propertyGrid.SelectedObject;
                Close();
            };
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(534, 465);
            ControlBox = false;
            Controls.AddRange(new Control[] { restoreButton, closeButton, propertyGrid });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
        }

        public void SelectPropertyGrid(IMonCtrlStyle monCtrlStyle)
        {
            savedStyle = monCtrlStyle.Clone();
            propertyGrid.SelectedObject = monCtrlStyle;
        }

        public void SetMonitorControl(IMonitorControl value) => monitorControl = value;
    }
}
