/*
 * Handles mouse clicks on the signal legend while the monitor is not running. A left click records
 * the clicked row as the selected signal and shows at most one of four edit text boxes, filled
 * with that cell's text. A right click on the first column of a signal row opens a display-format
 * menu with the current format checked. The row is stored in the model's ContextMenuIndex before
 * the menu opens, and each menu handler later writes its format to that signal and re-lays out the
 * controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Lib.UserControls.MessageWindowServices;

namespace MonCtrlLib
{
    /// <summary>
    /// Presenter class
    /// </summary>
    public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
    {
        public void listViewLegend_MouseDown(object sender, MouseEventArgs e)
        {
            if (_view == null)
            {
                return;
            }

            // Clicks are ignored after disposal, while monitoring runs, or when no event arguments
            // arrive.
            if (_disposed || (_model.MonitorState == MonitorState.running) || e == null)
            {
                return;
            }

            int subitem = 0;
            int index = 0;

            ListGetHitTest(new Point(e.X, e.Y), ref index, ref subitem);
            // The selected signal is updated for any button, before the button is checked.
            _model.SelectedSignal = index;

            if (e.Button == MouseButtons.Left)
            {
                // Columns 5 and 6 edit min and max, and columns 11 and 12 edit the alarm limits,
                // but only for rows within Signals. Any other column, or an alarm column beyond
                // Signals, hides every edit box.
                if (subitem == 5)
                {
                    ShowLegendEditBox(_view.TextBoxMinValue, index, subitem);
                }
                else if (subitem == 6)
                {
                    ShowLegendEditBox(_view.TextBoxMaxValue, index, subitem);
                }
                else if (subitem == 11)
                {
                    if (index < _model.Signals.Count)
                    {
                        ShowLegendEditBox(_view.TextBoxAlarmLow, index, subitem);
                    }
                }
                else if (subitem == 12)
                {
                    if (index < _model.Signals.Count)
                    {
                        ShowLegendEditBox(_view.TextBoxAlarmHigh, index, subitem);
                    }
                }
                else
                {
                    ShowLegendEditBox(null, index, subitem);
                }

                return;
            }

            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            // The format menu is offered only on column 0 of a row that has a signal, because the
            // index is used below to read Signals.
            if (subitem != 0 || index >= _model.Signals.Count)
            {
                return;
            }

            // The menu's Click handlers receive no row, so they read the target signal from here.
            _model.ContextMenuIndex = index;

            ContextMenu m = new ContextMenu();

            m.MenuItems.Add("Format: default", DefaultFormat_Click);
            m.MenuItems.Add("Format: Hexa8", HexaFormat_Click);
            m.MenuItems.Add("Format: Binary", BinaryFormat_Click);
            m.MenuItems.Add("Format: Float", FloatFormat_Click);

            // The checked item is chosen by its position in the Add order above, so the indexes 0
            // to 3 must stay in step with that order. Any format other than hexa, binary or float
            // checks the default item.
            UserDisplayFormat format = _model.Signals[index].UserDisplayFormat;

            switch (format)
            {
                case UserDisplayFormat.hexa_format:
                    m.MenuItems[1].Checked = true;
                    break;

                case UserDisplayFormat.binary_format:
                    m.MenuItems[2].Checked = true;
                    break;

                case UserDisplayFormat.float_format:
                    m.MenuItems[3].Checked = true;
                    break;

                default:
                    m.MenuItems[0].Checked = true;
                    break;
            }

            m.Show(_view.ListViewLegend, new Point(e.X, e.Y));
        }

        private void ShowLegendEditBox(Control editBox, int index, int subitem)
        {
            Control[] editBoxes =
            {
                _view.TextBoxMinValue,
                _view.TextBoxMaxValue,
                _view.TextBoxAlarmLow,
                _view.TextBoxAlarmHigh
            };

            // Every box except the requested one is hidden, so at most one stays visible, and
            // passing null hides all four.
            foreach (Control box in editBoxes)
            {
                if (box != editBox)
                {
                    box.Hide();
                }
            }

            if (editBox == null)
            {
                return;
            }

            editBox.Show();
            // The box starts with the clicked cell's current text.
            editBox.Text = _view.ListViewLegend.Items[index].SubItems[subitem].Text;
            _view.ListViewLegend.Invalidate();
        }

        private void SetContextMenuSignalFormat(UserDisplayFormat format)
        {
            if (_disposed)
            {
                return;
            }

            // The running state is checked again here because a menu item can be picked after
            // monitoring has started.
            if (!(_model.MonitorState == MonitorState.running))
            {
                _model.Signals[_model.ContextMenuIndex].UserDisplayFormat = format;
                // The controls are laid out again so the new format shows in the display.
                LayoutControls();
            }
        }

        private void DefaultFormat_Click(object c, EventArgs e)
        {
            SetContextMenuSignalFormat(UserDisplayFormat.default_format);
        }

        private void HexaFormat_Click(object c, EventArgs e)
        {
            SetContextMenuSignalFormat(UserDisplayFormat.hexa_format);
        }

        private void BinaryFormat_Click(object c, EventArgs e)
        {
            SetContextMenuSignalFormat(UserDisplayFormat.binary_format);
        }

        private void FloatFormat_Click(object c, EventArgs e)
        {
            SetContextMenuSignalFormat(UserDisplayFormat.float_format);
        }

    }
}
