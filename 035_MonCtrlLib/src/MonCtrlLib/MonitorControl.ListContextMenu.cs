/*
 * Handles clicks on the rows of signals and channels in the monitor control's list, and keeps one
 * of its columns up to date. HitTestItem turns a mouse point into a row and column index, and the
 * click handlers branch on those indexes. A left click may open a settings dialog, select a
 * device, or show one of four edit boxes filled from the clicked cell. A right click on the first
 * column of a signal row opens a menu; the row is kept in pixelStep until a menu choice sets that
 * signal's Format. OnSaveSettings removes the signal at pendingIndex after two confirmations, then
 * rebuilds the tables and saves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MonitorSettingsUI;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshItems2()
        {
            if (autoStart)
                return;

            // The loop stops at whichever is smaller, the row count or signals plus channels, so
            // it never indexes past either collection.
            for (int i = 0; i < itemList.Items.Count && i < GetSignals().Count + GetChannels().Count; i++)
            {
                ListViewItem.ListViewSubItem subItem = itemList.Items[i].SubItems[3];
                if (i < GetSignals().Count)
                {
                    string text = string.Format(FormatItem(18694), GetSignals()[i].ChannelMask);
                    // Text is assigned only when it differs, so cells that have not changed are
                    // left alone.
                    if (subItem.Text != text)
                        subItem.Text = text;
                }
                else if (subItem.Text != "")
                {
                    subItem.Text = "";
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void HitTestItem(Point point, ref int itemIndex, ref int subItemIndex)
        {
            // Both indexes stay -1 when no row is hit, and the column stays -1 when the point
            // falls on a column border.
            itemIndex = subItemIndex = -1;
            if (itemList.Items.Count <= 0)
                return;

            // The fixed x of 5 tests only the vertical position, so a click anywhere along a row
            // finds that row.
            ListViewItem item = itemList.GetItemAt(5, point.Y);
            if (item == null)
                return;

            for (int i = 0; i < itemList.Items.Count; i++)
            {
                if (item != itemList.Items[i])
                    continue;

                itemIndex = i;
                for (int j = 0; j < item.SubItems.Count; j++)
                {
                    Rectangle bounds = item.SubItems[j].Bounds;
                    // The bounds checks are strict, so a point exactly on a column edge matches no
                    // column. If column bounds overlap, the last match wins.
                    if (point.X > bounds.Left && point.X < bounds.Right)
                        subItemIndex = j;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnListMouseDown(object sender, MouseEventArgs e)
        {
            // currentIndex is updated only for left clicks, because other buttons return here
            // first.
            if (e.Button != MouseButtons.Left)
                return;

            int itemIndex = 0, subItemIndex = 0;
            HitTestItem(new Point(e.X, e.Y), ref itemIndex, ref subItemIndex);
            currentIndex = itemIndex;

            // Channel rows and missed clicks are excluded here, since both actions below need a
            // signal index. A miss gives -1 and still passes this check, but its column index is
            // also -1, so neither branch runs.
            if (itemIndex >= GetSignals().Count)
                return;

            // The dialog opens modally at the control's top-left corner on screen. After it
            // closes, the formula is evaluated again and the graph is redrawn to show any changed
            // settings.
            if (subItemIndex == 3 && this.ComposerVersion != ComposerVersion.Entry)
            {
                MonitorSettingsForm settingsForm = new MonitorSettingsForm(this, itemIndex);
                settingsForm.StartPosition = FormStartPosition.Manual;
                settingsForm.Location = this.PointToScreen(new Point(0, 0));
                settingsForm.ShowDialog();
                EvaluateFormula(-1);
                graphBox.Invalidate();
            }

            if (subItemIndex == 1)
            {
                // Clicking column 1 disables the controls and makes the device selector follow the
                // clicked row.
                SetControlsEnabled(false);
                DeviceSelector.SelectedIndex = currentIndex;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnListContextMenu(object sender, MouseEventArgs e)
        {
            int itemIndex = 0, subItemIndex = 0;
            HitTestItem(new Point(e.X, e.Y), ref itemIndex, ref subItemIndex);
            currentIndex = itemIndex;

            // A left click shows at most one of the four edit boxes, chosen by the column, and
            // copies that cell's text into it. Any other column hides all four.
            if (e.Button == MouseButtons.Left)
            {
                switch (subItemIndex)
                {
                    case 5:
                        SmplunOPUL.Show();
                        titleTextBox.Hide();
                        oonlVrlY5n.Hide();
                        Ai8lTbiUSB.Hide();
                        SmplunOPUL.Text = itemList.Items[itemIndex].SubItems[subItemIndex].Text;
                        graphBox.Invalidate();
                        break;
                    case 6:
                        SmplunOPUL.Hide();
                        titleTextBox.Show();
                        oonlVrlY5n.Hide();
                        Ai8lTbiUSB.Hide();
                        titleTextBox.Text = itemList.Items[itemIndex].SubItems[subItemIndex].Text;
                        graphBox.Invalidate();
                        break;
                    case 11:
                        // Columns 11 and 12 can be edited only on signal rows. On channel rows the
                        // click is ignored and the boxes keep their current state.
                        if (itemIndex >= GetSignals().Count)
                            return;
                        SmplunOPUL.Hide();
                        titleTextBox.Hide();
                        oonlVrlY5n.Show();
                        Ai8lTbiUSB.Hide();
                        oonlVrlY5n.Text = itemList.Items[itemIndex].SubItems[subItemIndex].Text;
                        graphBox.Invalidate();
                        break;
                    case 12:
                        if (itemIndex >= GetSignals().Count)
                            return;
                        SmplunOPUL.Hide();
                        titleTextBox.Hide();
                        oonlVrlY5n.Hide();
                        Ai8lTbiUSB.Show();
                        Ai8lTbiUSB.Text = itemList.Items[itemIndex].SubItems[subItemIndex].Text;
                        graphBox.Invalidate();
                        break;
                    default:
                        SmplunOPUL.Hide();
                        titleTextBox.Hide();
                        oonlVrlY5n.Hide();
                        Ai8lTbiUSB.Hide();
                        break;
                }
                return;
            }

            // The menu opens only for a right click on column 0 of a signal row.
            if (e.Button != MouseButtons.Right || subItemIndex != 0 || itemIndex >= GetSignals().Count)
                return;

            // pixelStep stores the row because the menu handlers get no row index. They read it
            // when the user picks an entry.
            pixelStep = itemIndex;
            // The four entries are added in the order Off, On, Manual, Auto, and the switch below
            // checks them by that position, so both must be kept in step.
            ContextMenu menu = new ContextMenu();
            menu.MenuItems.Add(ConvertValue(FormatItem(18708)), new EventHandler(OnChooseOff));
            menu.MenuItems.Add(ConvertValue(FormatItem(18754)), new EventHandler(OnChooseOn));
            menu.MenuItems.Add(ConvertValue(FormatItem(18800)), new EventHandler(OnChooseManual));
            menu.MenuItems.Add(ConvertValue(FormatItem(18850)), new EventHandler(OnChooseAuto));

            switch (GetSignals()[itemIndex].Format)
            {
                case ModeValues.FormatKind.On:
                    menu.MenuItems[1].Checked = true;
                    break;
                case ModeValues.FormatKind.Manual:
                    menu.MenuItems[2].Checked = true;
                    break;
                case ModeValues.FormatKind.Auto:
                    menu.MenuItems[3].Checked = true;
                    break;
                // Any Format other than On, Manual or Auto checks the first entry.
                default:
                    menu.MenuItems[0].Checked = true;
                    break;
            }

            menu.Show(itemList, new Point(e.X, e.Y));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnChooseOff(object sender, EventArgs e)
        {
            // Each choice handler writes its Format to the row saved in pixelStep, then lays the
            // controls out again.
            GetSignals()[pixelStep].Format = ModeValues.FormatKind.Off;
            LayoutControls();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnChooseOn(object sender, EventArgs e)
        {
            GetSignals()[pixelStep].Format = ModeValues.FormatKind.On;
            LayoutControls();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnChooseManual(object sender, EventArgs e)
        {
            GetSignals()[pixelStep].Format = ModeValues.FormatKind.Manual;
            LayoutControls();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnChooseAuto(object sender, EventArgs e)
        {
            GetSignals()[pixelStep].Format = ModeValues.FormatKind.Auto;
            LayoutControls();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnSaveSettings(object sender, EventArgs e)
        {
            // Nothing changes if the user cancels stopping the monitor. Otherwise the state is set
            // to idle even if the removal below is declined or pendingIndex is out of range.
            if (ConfirmStopMonitor(true) == DialogResult.Cancel)
                return;

            monitorState = MonitorState.idle;

            if (pendingIndex >= GetSignals().Count)
                return;

            if (MessageBox.Show(
                    string.Concat(GetSignals()[pendingIndex].ChannelLabel, FormatItem(92), ConvertValue(FormatItem(18898))),
                    ConvertValue(FormatItem(4526)),
                    MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;

            // After the signal is removed, the dependent tables and controls are rebuilt and the
            // settings are saved, before the checkbox states are shifted below.
            GetSignals().RemoveAt(pendingIndex);
            InitializeSignalTable();
            GetChannels().Clear();
            ControlPanel.Invalidate();
            SyncCheckBoxes();
            RefreshItems();
            InitializeListColumns();
            SetControlsEnabled(true);
            LayoutControls();
            SaveSettings();

            // Each checkbox from pendingIndex on takes the state of the one after it, so the
            // states move up one slot to follow the remaining signals. Example: removing index 1
            // of 3 signals leaves 2, so box 1 takes box 2's state.
            for (int i = pendingIndex; i < GetSignals().Count; i++)
            {
                channelCheckBoxes[i].Checked = channelCheckBoxes[i + 1].Checked;
                secondaryCheckBoxes[i].Checked = secondaryCheckBoxes[i + 1].Checked;
            }
        }
    }
}
