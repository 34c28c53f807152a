/*
 * Backs a settings dialog that edits a MonitorSetting for an IMonitorControl:
 * DialogMonitorSettings_Load builds a working MonitorSetting from the control's settings and fills
 * the controls from it, and each handler writes its control's value into that object and then
 * calls UpdateInfo. UpdateInfo runs IsEverythingOk to enable or disable OK and writes a
 * free-disk-space and buffer-duration estimate into Duration_lbl. OKButton_Click checks through
 * SetSettingsFromFile that the temporary-file location is writable, and only then assigns the
 * working settings back to the control. SetMonitorControl must be called before the form loads,
 * because Load and most handlers dereference monitorControl. Separate buttons save the control's
 * configuration to a file or load one, optionally resolving signals against a chosen OPC drive.
 */
namespace MonCtrlLib
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using Core.Lib.UserControls.MessageWindowServices;
    using Core.Lib.Interface;

    partial class DialogMonitorSettings : Form, IDialogMonitorSettings
    {
        /// <summary>
        /// Measurement duration in seconds: 3600 times the integer in TbCyclesAverage plus 60 times
        /// the integer in TbCyclesSignals. For example, "2" and "30" give 7200 + 1800 = 9000. Each
        /// box is parsed on its own, so an empty or non-numeric box counts as 0 while the other box
        /// still contributes.
        /// </summary>
        private int CyclesValue
        {
            get
            {
                int minutes = 0;
                int hours = 0;

                try
                {
                    hours = Convert.ToInt32(this.TbCyclesAverage.Text);
                }
                catch
                {
                    hours = 0;
                }

                try
                {
                    minutes = Convert.ToInt32(this.TbCyclesSignals.Text);
                }
                catch
                {
                    minutes = 0;
                }

                return (((3600 * hours) + (60 * minutes)));
            }
        }

        /// <summary>
        /// Passed to every Signal created in OKButton_Click and used for all warning and
        /// information dialogs this form raises.
        /// </summary>
        private readonly IMessageWindowService _messageWindowService;
        /// <summary>
        /// Assigned through SetMonitorControl. Load, UpdateInfo and the buttons read the version,
        /// signals and buffer length from it, so it must be set before the form is shown.
        /// </summary>
        private IMonitorControl monitorControl;
        /// <summary>
        /// Working settings edited by the controls. It is null until DialogMonitorSettings_Load
        /// runs and is handed to monitorControl only when OK succeeds.
        /// </summary>
        private MonitorSetting monitorSettings;

        /// <summary>
        /// The fixed dialog border is applied after InitializeComponent, so the user cannot resize
        /// the form by dragging its edge.
        /// </summary>
        internal DialogMonitorSettings(IMessageWindowService messageWindowService)
        {
            this.InitializeComponent();

            this.FormBorderStyle = FormBorderStyle.FixedDialog;

            this._messageWindowService = messageWindowService;
        }

        public void SetMonitorControl(IMonitorControl value)
        {
            this.monitorControl = value;
        }

        /// <summary>
        /// These explicit interface members forward to the Form's own ShowDialog, Show and Hide, so
        /// callers holding only IDialogMonitorSettings can display the form.
        /// </summary>
        DialogResult IDialogMonitorSettings.ShowDialog()
        {
            return this.ShowDialog();
        }

        void IDialogMonitorSettings.Show()
        {
            this.Show();
        }

        void IDialogMonitorSettings.Hide()
        {
            this.Hide();
        }

        /// <summary>
        /// An unwritable temporary-file location stops here and the dialog stays open;
        /// SetSettingsFromFile has already shown a warning and restored the path.
        /// </summary>
        private void OKButton_Click(object sender, System.EventArgs e)
        {
            if (!this.SetSettingsFromFile())
            {
                return;
            }

            // The default version has no loaded signals, so a list is built from the count chosen
            // in ComposerNumberOfSignals_cb. If that text is not a number, the conversion throws
            // before SetSignals runs, and the control's signals stay as they were.
            if (this.monitorControl.ComposerVersion == default(ComposerVersion))
            {
                try
                {
                    List<ISignal> signals = new List<ISignal>();
                    for (int i = 0; i < Convert.ToInt32(this.ComposerNumberOfSignals_cb.Text); i++)
                    {
                        // Signal 1 gets the range 0 to 32767 with binary display; every further
                        // signal gets -1000 to 1000 as INT2. With "3" chosen, signals named "1",
                        // "2" and "3" are created.
                        if (i == 0)
                        {
                            signals.Add(new Signal("" + (i + 1).ToString(), 0d, 32767d, null, this._messageWindowService));
                            signals[i].DisplayFormat = DisplayFormat.Binary;
                        }
                        else
                        {
                            signals.Add(new Signal("" + (i + 1).ToString(), -1000d, 1000d, null, this._messageWindowService));
                            signals[i].DisplayFormat = DisplayFormat.INT2;
                        }
                    }

                    this.monitorControl.SetSignals(signals);
                }
                catch
                {
                }
            }

            // With no signals, both conditions are forced to manual whatever the radio buttons
            // show, so the stored settings never carry a time-based start or stop in that case.
            if (this.monitorControl.Signals.Count == 0)
            {
                this.monitorSettings.StartCondition = StartStopCondition.byHand;
                this.monitorSettings.StopCondition = StartStopCondition.byHand;
            }

            // This is the only place where the working settings reach the control; closing the
            // dialog any other way leaves monitorControl.MonitorSettings unassigned by this form.
            this.monitorControl.MonitorSettings = this.monitorSettings;

            this.Close();
        }

        /// <summary>
        /// The browser starts from the text box path. After a folder is chosen, SetSettingsFromFile
        /// appends the settings file name and tests that it can be written, and UpdateInfo
        /// refreshes the estimate for the new location. A cancelled browser changes nothing.
        /// </summary>
        private void SelectSignalPath_btn_Click(object sender, EventArgs e)
        {
            this.FolderBrowser.RootFolder = Environment.SpecialFolder.MyComputer;
            this.FolderBrowser.SelectedPath = this.SelectFile_tb.Text;

            if (this.FolderBrowser.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            this.SelectFile_tb.Text = this.FolderBrowser.SelectedPath;
            this.SetSettingsFromFile();
            this.UpdateInfo();
        }

        /// <summary>
        /// Writes the control's current configuration, not the dialog's unsaved edits, to a file
        /// the user picks; the file filter depends on whether the version is Entry. The finally
        /// block disposes the dialog on every path, including the early return for a blank name.
        /// </summary>
        private void SaveConfigToFile_btn_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();

            try
            {
                if (this.monitorControl.ComposerVersion == ComposerVersion.Entry)
                {
                    sfd.Filter = ComposerDeclaration.OPCConfigurationFileNameEntry;
                }
                else
                {
                    sfd.Filter = ComposerDeclaration.OPCConfigurationFileName;
                }

                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    if (string.IsNullOrWhiteSpace(sfd.FileName))
                    {
                        return;
                    }

                    this.monitorControl.SaveConfiguration(sfd.FileName);
                    this._messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(
                        MonitorControl.GetLangString("ExportOperationSuccessful"),
                        string.Empty,
                        new Guid("179595d2-ab4b-4387-83a5-bc06fccdf418")));
                }
            }
            finally
            {
                sfd.Dispose();
            }
        }

        /// <summary>
        /// Validates the working settings and marks the offending controls through ErrorProvider;
        /// UpdateInfo uses the result to enable OK. Clearing first makes each call start with no
        /// errors shown.
        /// </summary>
        private bool IsEverythingOk()
        {
            this.ErrorProvider.Clear();

            // A timed start must lie in the future. A start time earlier than now fails at once,
            // before any stop check is made.
            if (this.monitorSettings.StartCondition == StartStopCondition.byTime
                && this.monitorSettings.StartTime < DateTime.Now)
            {
                this.ErrorProvider.SetError(this.StartDateTime_dtp, MonitorControl.GetLangString("TimeBacktrack"));

                return false;
            }

            this.ErrorProvider.SetError(this.StartDateTime_dtp, string.Empty);

            // A manual stop needs no duration, so the checks below apply only to a timed stop.
            if (this.monitorSettings.StopCondition != StartStopCondition.byTime)
            {
                return true;
            }

            try
            {
                if (!string.IsNullOrWhiteSpace(this.TbCyclesAverage.Text))
                {
                    try
                    {
                        Convert.ToInt32(this.TbCyclesAverage.Text);

                    }
                    catch { }
                }
            }
            catch
            {
                this.ErrorProvider.SetError(this.lbFreeSpace, MonitorControl.GetLangString("TextBoxInValid") + " - " + MonitorControl.GetLangString(""));

                return false;
            }

            try
            {
                if (!string.IsNullOrWhiteSpace(this.TbCyclesSignals.Text))
                {
                    try
                    {
                        Convert.ToInt32(this.TbCyclesSignals.Text);

                    }
                    catch { }
                }
            }
            catch
            {
                this.ErrorProvider.SetError(this.lbFreeSpace, MonitorControl.GetLangString("TextBoxInValid") + " - " + MonitorControl.GetLangString(""));

                return false;
            }

            // A timed stop needs a non-zero duration. For example, if both duration boxes are
            // empty, CyclesValue is 0, the text handlers store that 0 here, and this check fails
            // with an error on lbFreeSpace.
            if (this.monitorSettings.MeasurementDurationInSeconds != 0)
            {
                this.ErrorProvider.SetError(this.lbFreeSpace, string.Empty);

                return true;
            }

            this.ErrorProvider.SetError(this.lbFreeSpace, MonitorControl.GetLangString("") + " - " + MonitorControl.GetLangString(""));

            return false;
        }

        /// <summary>
        /// Returns true and records the location as PathOfTemporaryFiles if the settings file can
        /// be written there; otherwise it shows a warning and returns false.
        /// </summary>
        private bool SetSettingsFromFile()
        {
            // The name is joined with a directory separator, so the result is a file inside the
            // folder.
            if (!this.SelectFile_tb.Text.EndsWith(ComposerDeclaration.MonitorSettingsFileName))
            {
                this.SelectFile_tb.Text = Path.Combine(this.SelectFile_tb.Text, ComposerDeclaration.MonitorSettingsFileName);
            }

            try
            {
                // Writability is tested by creating the file, writing one value and deleting it
                // again. FileMode.Create truncates any existing file at that path before it is
                // deleted.
                string path = this.SelectFile_tb.Text;

                using (BinaryWriter bw = new BinaryWriter(File.Open(path, FileMode.Create)))
                {
                    bw.Write(ComposerDeclaration.DeclNeuEingabe);
                }

                File.Delete(path);
            }
            catch
            {
                // Any failure, such as a missing folder or denied access, shows a warning and puts
                // the last accepted path back into the text box.
                this._messageWindowService.ShowDialog(DialogType.Warning, new DialogConfiguration(
                    MonitorControl.GetLangString("ConfigFileWriteProtected") + this.SelectFile_tb.Text,
                    MonitorControl.GetLangString("InputMonitorValue"),
                    new Guid("fd43b393-18b8-486f-a58e-bd0f2f666734")));

                this.SelectFile_tb.Text = this.monitorSettings.PathOfTemporaryFiles;

                return false;
            }

            // The stored path includes the appended file name, so later calls find the suffix
            // already present and do not append it again.
            this.monitorSettings.PathOfTemporaryFiles = this.SelectFile_tb.Text;

            return true;
        }

        /// <summary>
        /// Reads the chosen file into one string and passes it to ProcessConfiguration. Lines are
        /// joined without separators, so the lines "a" and "b" become "ab".
        /// </summary>
        private void LoadConfigFromFile_btn_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            try
            {
                if (this.monitorControl.ComposerVersion == ComposerVersion.Entry)
                {
                    ofd.Filter = ComposerDeclaration.OPCConfigurationFileNameEntry;
                }
                else
                {
                    ofd.Filter = ComposerDeclaration.OPCConfigurationFileName;
                }

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    if (string.IsNullOrWhiteSpace(ofd.FileName))
                    {
                        return;
                    }

                    using (StreamReader sr = new StreamReader(ofd.FileName))
                    {
                        StringBuilder messages = new StringBuilder();
                        while (sr.Peek() > -1)
                        {
                            messages.Append(sr.ReadLine());
                        }

                        this.monitorControl.ProcessConfiguration(messages.ToString());

                        // When the first pass produced no signals and the OPC server reports
                        // drives, the user is asked whether to pick a drive. The answer is read
                        // from the service's Result after ShowDialog returns.
                        if (this.monitorControl.Signals.Count == 0)
                        {
                            IList<IDeviceDrive> deviceDrives = this.monitorControl.OPCServer.GetDrives();

                            if (deviceDrives != null && deviceDrives.Count != 0)
                            {
                                this._messageWindowService.ShowDialog(DialogType.Warning, new DialogConfiguration(
                                        MonitorControl.GetLangString("MIntellimark2Ausgewahlt"),
                                        MonitorControl.GetLangString("LinkMIntellimarkAuswahlBoxAnzeigen"),
                                        new Guid("e314134d-6ee6-4a97-b225-5ac6b03d0f0e"),
                                        System.Windows.MessageBoxButton.YesNo));

                                if (this._messageWindowService.Result == System.Windows.MessageBoxResult.Yes)
                                {
                                    // The drive dialog opens at the load button and preselects the
                                    // first reported drive. The chosen name is matched back to its
                                    // IDeviceDrive; if no drive matches, the method returns before
                                    // the success message.
                                    using (DialogSelecetDrive dlg = new DialogSelecetDrive())
                                    {
                                        dlg.Location = this.PointToScreen(this.LoadConfigFromFie_btn.Location);
                                        dlg.SelectedDrive = deviceDrives[0].Name;
                                        dlg.DriveList = deviceDrives;

                                        if (DialogResult.OK == dlg.ShowDialog())
                                        {
                                            IDeviceDrive drive = null;

                                            foreach (IDeviceDrive ddrive in deviceDrives)
                                            {
                                                if (ddrive.Name == dlg.SelectedDrive)
                                                {
                                                    drive = ddrive;

                                                    break;
                                                }
                                            }

                                            if (drive == null) { return; }

                                            // DriveOfSignals is set only for the second
                                            // ProcessConfiguration pass and reset to null right
                                            // after it.
                                            this.monitorControl.DriveOfSignals = drive;

                                            this.monitorControl.ProcessConfiguration(messages.ToString());

                                            this.monitorControl.DriveOfSignals = null;

                                            // Signals that share Channel, Node, Group and Index
                                            // with an earlier signal are collected and then
                                            // removed, keeping the first of each. Removal happens
                                            // after the scan, so the indices stay valid while
                                            // looping.
                                            List<ISignal> removeSignals = new List<ISignal>();
                                            for (int i = 0; i < this.monitorControl.Signals.Count; i++)
                                            {
                                                for (int j = i + 1; j < this.monitorControl.Signals.Count; j++)
                                                {
                                                    if ((this.monitorControl.Signals[i].Channel == this.monitorControl.Signals[j].Channel)
                                                        && (this.monitorControl.Signals[i].Node == this.monitorControl.Signals[j].Node)
                                                        && (this.monitorControl.Signals[i].Group == this.monitorControl.Signals[j].Group)
                                                        && (this.monitorControl.Signals[i].Index == this.monitorControl.Signals[j].Index))
                                                    {
                                                        removeSignals.Add(this.monitorControl.Signals[j]);
                                                    }
                                                }
                                            }

                                            foreach (ISignal signal in removeSignals)
                                            {
                                                this.monitorControl.Signals.Remove(signal);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Reached after every load except the unmatched-drive return, including when
                    // the drive prompt is declined. The dialog then closes without going through
                    // OKButton_Click.
                    this._messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(
                        MonitorControl.GetLangString("ImportOperationSuccessful"),
                        string.Empty,
                        new Guid("ca045979-c465-403b-8e39-9971e5b94401")));

                    this.Close();
                }
            }
            finally
            {
                ofd.Dispose();
            }
        }

        /// <summary>
        /// UseAutoInterval mirrors the check box. For Pro, UpdateInfo then disables the sample
        /// interval controls while the box is checked.
        /// </summary>
        private void ExportOldFormat_cb_CheckedChanged(object sender, EventArgs e)
        {
            if (this.ExportOldFormat_cb.Checked)
            {
                this.monitorSettings.UseAutoInterval = true;
            }
            else
            {
                this.monitorSettings.UseAutoInterval = false;
            }

            this.UpdateInfo();
        }

        /// <summary>
        /// Only the estimate depends on this count; the signals themselves are built from it in
        /// OKButton_Click.
        /// </summary>
        private void ComposerNumberOfSignals_cb_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateInfo();
        }

        /// <summary>
        /// The selected value is stored multiplied by 1000, so 20 becomes 20000. When nothing is
        /// selected, the empty text fails to parse and the stored interval is kept.
        /// </summary>
        private void SampleIntervallMs_cb_SelectionChangeCommitted(object sender, EventArgs e)
        {
            try
            {
                int interval = Convert.ToInt32(this.SampleIntervallMs_cb.Text);
                this.monitorSettings.SampleInterval = interval * 1000;
            }
            catch
            {
            }

            this.UpdateInfo();
        }

        /// <summary>
        /// Copies the picked time into the working settings so IsEverythingOk can reject a start in
        /// the past.
        /// </summary>
        private void dateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            this.monitorSettings.StartTime = this.StartDateTime_dtp.Value;
            this.UpdateInfo();
        }

        /// <summary>
        /// Recomputes the OK state and the estimate text from the working settings. The early
        /// return covers events raised before Load has created those settings, such as the
        /// SelectedIndex assignment on the signal count box.
        /// </summary>
        private void UpdateInfo()
        {
            if (this.monitorSettings == null)
            {
                return;
            }

            // Invalid settings disable OK and leave Duration_lbl showing its previous text.
            if (!this.IsEverythingOk())
            {
                this.OKButton.Enabled = false;

                return;
            }

            this.OKButton.Enabled = true;

            // The default version has no loaded signals, so the planned count from the combo box
            // replaces Signals.Count when it parses.
            int numberOfSignals = this.monitorControl.Signals.Count;

            if (this.monitorControl.ComposerVersion == default(ComposerVersion))
            {
                try
                {
                    numberOfSignals = Convert.ToInt32(this.ComposerNumberOfSignals_cb.Text);
                }
                catch
                {
                }
            }

            // Buffer span in whole seconds: DataBufferLength samples times SampleInterval (ms ×
            // 1000), divided by 1e6. For 10000 samples at 100000 this gives 1000 s, which is shown
            // as 16 minutes 40 seconds.
            int bufferSeconds = (int)((double)this.monitorControl.DataBufferLength * this.monitorSettings.SampleInterval / 1e6);

            long freeSpace = this.monitorSettings.GetFreeDiskSpaceForTemporaryFilesMB();
            string info = MonitorControl.GetLangString("") + freeSpace.ToString() + MonitorControl.GetLangString("");
            double neededSpace = 0d;

            // The size and duration text is built for every version except Pro with
            // ExportOldFormat_cb checked, which shows only the free space.
            if (this.monitorControl.ComposerVersion != ComposerVersion.Pro || !this.ExportOldFormat_cb.Checked)
            {
                info += string.Format(MonitorControl.GetLangString(""), numberOfSignals * this.monitorControl.GetTemporaryFileSizeMB());

                int hours = bufferSeconds / 3600;
                int minutes = bufferSeconds % 3600 / 60;
                int seconds = bufferSeconds % 60;

                // Leading zero units are dropped: 3725 s shows as hours 1, minutes 2, seconds 5;
                // 125 s as minutes 2, seconds 5; and 40 s as seconds 40 only.
                if (hours > 0)
                {
                    info += hours.ToString() + MonitorControl.GetLangString("")
                        + minutes.ToString() + MonitorControl.GetLangString("")
                        + seconds.ToString() + MonitorControl.GetLangString("");
                }
                else if (minutes > 0)
                {
                    info += minutes.ToString() + MonitorControl.GetLangString("")
                        + seconds.ToString() + MonitorControl.GetLangString("");
                }
                else
                {
                    info += seconds.ToString() + MonitorControl.GetLangString("");
                }

                if (this.monitorSettings.StartCondition == StartStopCondition.byTime
                    && this.monitorSettings.StopCondition == StartStopCondition.byTime)
                {
                    // The division uses the untruncated buffer span: a 3600 s duration with a
                    // 1000 s buffer gives 3.6 before the product with signal count and temporary
                    // file size. A zero buffer span leaves the estimate at 0.
                    double bufferSpan = (double)this.monitorControl.DataBufferLength * this.monitorSettings.SampleInterval / 1e6;
                    neededSpace = bufferSpan > 0 ? this.monitorSettings.MeasurementDurationInSeconds / bufferSpan * numberOfSignals * this.monitorControl.GetTemporaryFileSizeMB() : 0d;
                    info += MonitorControl.GetLangString("") + ((int)neededSpace).ToString() + MonitorControl.GetLangString("");
                }

                // The threshold is the minimum free space from monitorControl.MonitorSettings,
                // which this form replaces only on OK, plus the estimate for a fully timed run.
                // When that estimate does not apply, neededSpace stays 0.
                if (freeSpace < this.monitorControl.MonitorSettings.MinimumFreeDiskSpace + neededSpace)
                {
                    info += MonitorControl.GetLangString("") + " - " + MonitorControl.GetLangString("");
                    this.Duration_lbl.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    this.Duration_lbl.ForeColor = Control.DefaultForeColor;
                }
            }

            this.Duration_lbl.Text = info;

            // The sample interval controls are toggled only for Pro; other versions leave them in
            // their current state.
            if (this.monitorControl.ComposerVersion != ComposerVersion.Pro)
            {
                return;
            }

            this.SampleIntervalMs_lbl.Enabled = !this.ExportOldFormat_cb.Checked;
            this.SampleRate_lbl.Enabled = !this.ExportOldFormat_cb.Checked;
            this.SampleIntervallMs_cb.Enabled = !this.ExportOldFormat_cb.Checked;

            // When the box is checked, the selection is cleared; otherwise the stored interval
            // divided by 1000 is shown. Changing the selection here can raise
            // SelectedIndexChanged, which stores the value and calls this method again.
            if (this.ExportOldFormat_cb.Checked)
            {
                this.SampleIntervallMs_cb.SelectedIndex = -1;
            }
            else
            {
                this.SampleIntervallMs_cb.Text = (this.monitorSettings.SampleInterval / 1000).ToString();
            }
        }

        /// <summary>
        /// Fills the sample interval list for the current version and selects the stored interval.
        /// Load calls it after creating the working settings, because the non-Pro path reads them
        /// and may change them.
        /// </summary>
        private void FillSampleIntervals()
        {
            this.SampleIntervallMs_cb.Items.Clear();

            // Pro lists 1 to 9, then 10 to 100 in steps of 10, then 500 to 2000 in steps of 500.
            if (this.monitorControl.ComposerVersion == ComposerVersion.Pro)
            {
                for (int i = 1; i < 10; i++)
                {
                    this.SampleIntervallMs_cb.Items.Add(i);
                }

                for (int i = 10; i < 101; i += 10)
                {
                    this.SampleIntervallMs_cb.Items.Add(i);
                }

                for (int i = 500; i < 2001; i += 500)
                {
                    this.SampleIntervallMs_cb.Items.Add(i);
                }

                this.SampleIntervallMs_cb.SelectedItem = 0;

                return;
            }

            // Versions other than Pro and Entry use step 10; Entry uses step 100.
            int step = 10;

            if (this.monitorControl.ComposerVersion == ComposerVersion.Entry)
            {
                step = 100;

                // Entry lists nothing below 100. The stored value is in ms × 1000, so the limit is
                // scaled to match.
                if (this.monitorSettings.SampleInterval < 100 * 1000)
                {
                    this.monitorSettings.SampleInterval = 100 * 1000;
                }
            }

            // With step 10, the first loop adds 10 to 100 and ends with value 110, which rounds
            // down to 100; largeStep grows to 100, so the last loop adds 200 to 2000. With step
            // 100, the first loop adds only 100 and ends at 200, so the last loop goes on at 300.
            int value = step;
            while (value <= 100)
            {
                this.SampleIntervallMs_cb.Items.Add(value);
                value += step;
            }

            value = 100 * (value / 100);

            int largeStep = step;
            while (largeStep < 100)
            {
                largeStep += step;
            }

            while (value < 2000)
            {
                value += largeStep;
                this.SampleIntervallMs_cb.Items.Add(value);
            }

            // Setting the text selects the list entry equal to the stored interval divided by
            // 1000, so 100000 selects 100 when that entry exists.
            this.SampleIntervallMs_cb.Text = (this.monitorSettings.SampleInterval / 1000).ToString();
        }

        /// <summary>
        /// Order matters here. The signal count box and ExportOldFormat_cb are set up first, then
        /// the working settings are created, and only after that are the interval list, path, start
        /// time and radio buttons filled from them, ending with UpdateInfo.
        /// </summary>
        private void DialogMonitorSettings_Load(object sender, EventArgs e)
        {
            if (this.monitorControl.ComposerVersion == default(ComposerVersion))
            {
                this.NumberOfSignals_lbl.Visible = true;
                this.ComposerNumberOfSignals_cb.Visible = true;
                this.ComposerNumberOfSignals_cb.Items.Clear();

                for (int i = 0; i < this.monitorControl.MaxNumberOfSignals; i++)
                {
                    this.ComposerNumberOfSignals_cb.Items.Add((i + 1).ToString());
                }

                // Index 5 selects "6", so MaxNumberOfSignals must be at least 6. This raises
                // SelectedIndexChanged while monitorSettings may still be null, which UpdateInfo
                // allows for.
                this.ComposerNumberOfSignals_cb.SelectedIndex = 5;
                this.ExportOldFormat_cb.Enabled = false;
            }
            else
            {
                if (this.monitorControl.ComposerVersion == ComposerVersion.Entry)
                {
                    // The old-format option is enabled only for Pro; the default version disables
                    // it above.
                    this.ExportOldFormat_cb.Enabled = false;
                }
                else
                {
                    this.ExportOldFormat_cb.Enabled = true;
                }

                this.NumberOfSignals_lbl.Visible = false;
                this.ComposerNumberOfSignals_cb.Visible = false;
            }

            // The form edits this separate MonitorSetting, built from the control's settings;
            // OKButton_Click assigns it back.
            this.monitorSettings = new MonitorSetting(this.monitorControl.MonitorSettings);

            this.FillSampleIntervals();

            if (this.monitorControl.ComposerVersion == ComposerVersion.Pro)
            {
                // If the value differs from the designer's default of checked, setting Checked
                // raises ExportOldFormat_cb_CheckedChanged, which writes UseAutoInterval back and
                // calls UpdateInfo.
                this.ExportOldFormat_cb.Checked = this.monitorSettings.UseAutoInterval;
            }

            this.SelectFile_tb.Text = this.monitorSettings.PathOfTemporaryFiles;
            this.MinFreeSpace_tb.Text = this.monitorSettings.MinimumFreeDiskSpace.ToString();

            // A start time already in the past is moved to the current time before it reaches the
            // picker.
            if (this.monitorSettings.StartTime < DateTime.Now)
            {
                this.monitorSettings.StartTime = DateTime.Now;
            }

            // Assigning the picker raises dateTimePicker_ValueChanged when the value changes,
            // which stores the time again and refreshes the info.
            this.StartDateTime_dtp.Value = this.monitorSettings.StartTime;

            // These check the matching radio buttons, whose CheckedChanged handlers write the
            // conditions back into the working settings.
            this.UpdateStartConditionControls();
            this.UpdateStopConditionControls();

            this.Text = MonitorControl.GetLangString("");
            this.SampleIntervalMs_lbl.Text = MonitorControl.GetLangString("");
            this.ExportOldFormat_cb.Text = MonitorControl.GetLangString("");
            this.SampleRate_lbl.Text = MonitorControl.GetLangString("");
            this.NumberOfSignals_lbl.Text = MonitorControl.GetLangString("");
            this.StartGb.Text = MonitorControl.GetLangString("");
            this.ResultGb.Text = MonitorControl.GetLangString("");
            this.Monitor_cb.Text = MonitorControl.GetLangString("");
            this.KeineAutoFunktion_rb.Text = MonitorControl.GetLangString("");
            this.AutoStart_cb.Text = MonitorControl.GetLangString("");
            this.ZeitIntervallAnzeigen_cb.Text = MonitorControl.GetLangString("");
            this.lbFreespaceDiskDrive.Text = MonitorControl.GetLangString("");
            this.SignalsUsed_lbl.Text = MonitorControl.GetLangString("");
            this.lbFreeSpace.Text = MonitorControl.GetLangString("");
            this.SelectDataDir_lbl.Text = MonitorControl.GetLangString("");
            this.SelectSignalPath_btn.Text = MonitorControl.GetLangString("");
            this.MinFreeSpace_lbl.Text = MonitorControl.GetLangString("");
            this.OKButton.Text = MonitorControl.GetLangString("");
            this.LoadConfigFromFie_btn.Text = MonitorControl.GetLangString("");
            this.SaveConfigToFile_btn.Text = MonitorControl.GetLangString("");

            // A final refresh after the texts are set makes the OK state and Duration_lbl match
            // the loaded settings.
            this.UpdateInfo();
        }

        /// <summary>
        /// Each radio handler acts only when its own button becomes checked, because unchecking the
        /// other button in the same group box also raises CheckedChanged.
        /// </summary>
        private void Monitor_cb_CheckedChanged(object sender, EventArgs e)
        {
            if (this.Monitor_cb.Checked)
            {
                this.monitorSettings.StartCondition = StartStopCondition.byHand;
                this.UpdateStartConditionControls();
                this.UpdateInfo();
            }
        }

        private void AutoStart_cb_CheckedChanged(object sender, EventArgs e)
        {
            if (this.AutoStart_cb.Checked)
            {
                this.monitorSettings.StartCondition = StartStopCondition.byTime;
                this.UpdateStartConditionControls();
                this.UpdateInfo();
            }
        }

        private void KeineAutoFunktion_rb_CheckedChanged(object sender, EventArgs e)
        {
            if (this.KeineAutoFunktion_rb.Checked)
            {
                this.monitorSettings.StopCondition = StartStopCondition.byHand;
                this.UpdateStopConditionControls();
                this.UpdateInfo();
            }
        }

        private void ZeitIntervallAnzeigen_cb_CheckedChanged(object sender, EventArgs e)
        {
            if (this.ZeitIntervallAnzeigen_cb.Checked)
            {
                this.monitorSettings.StopCondition = StartStopCondition.byTime;
                this.UpdateStopConditionControls();
                this.UpdateInfo();
            }
        }

        /// <summary>
        /// Entry forces a manual start and disables the start controls; checking Monitor_cb there
        /// raises its handler, which writes byHand into the settings. Otherwise the radio button
        /// matching StartCondition is checked, and the picker is enabled only for a timed start.
        /// </summary>
        private void UpdateStartConditionControls()
        {
            if (this.monitorControl.ComposerVersion == ComposerVersion.Entry)
            {
                this.Monitor_cb.Checked = true;
                this.Monitor_cb.Enabled = false;
                this.AutoStart_cb.Enabled = false;
                this.StartDateTime_dtp.Enabled = false;

                return;
            }

            StartStopCondition condition = this.monitorSettings.StartCondition;

            if (condition == StartStopCondition.byHand)
            {
                this.Monitor_cb.Checked = true;
                this.StartDateTime_dtp.Enabled = false;
            }
            else if (condition == StartStopCondition.byTime)
            {
                this.AutoStart_cb.Checked = true;
                this.StartDateTime_dtp.Enabled = true;
            }
        }

        /// <summary>
        /// Same pattern for the stop condition: Entry forces a manual stop with all stop controls
        /// disabled. Otherwise the duration boxes are enabled only for a timed stop.
        /// </summary>
        private void UpdateStopConditionControls()
        {
            if (this.monitorControl.ComposerVersion == ComposerVersion.Entry)
            {
                this.KeineAutoFunktion_rb.Checked = true;
                this.KeineAutoFunktion_rb.Enabled = false;
                this.ZeitIntervallAnzeigen_cb.Enabled = false;
                this.TbCyclesAverage.Enabled = false;
                this.TbCyclesSignals.Enabled = false;

                return;
            }

            StartStopCondition condition = this.monitorSettings.StopCondition;

            if (condition == StartStopCondition.byHand)
            {
                this.KeineAutoFunktion_rb.Checked = true;
                this.TbCyclesAverage.Enabled = false;
                this.TbCyclesSignals.Enabled = false;
            }
            else if (condition == StartStopCondition.byTime)
            {
                this.ZeitIntervallAnzeigen_cb.Checked = true;
                this.TbCyclesAverage.Enabled = true;
                this.TbCyclesSignals.Enabled = true;
            }
        }

        /// <summary>
        /// Both duration boxes recompute the whole duration through CyclesValue, so editing either
        /// one replaces MeasurementDurationInSeconds.
        /// </summary>
        private void TbFreespaceValue_TextChanged(object sender, EventArgs e)
        {
            this.monitorSettings.MeasurementDurationInSeconds = this.CyclesValue;
            this.UpdateInfo();
        }

        private void TbCyclesSignals_TextChanged(object sender, EventArgs e)
        {
            this.monitorSettings.MeasurementDurationInSeconds = this.CyclesValue;
            this.UpdateInfo();
        }

        /// <summary>
        /// Values below 10, including empty or non-numeric text read as 0, turn the box red and
        /// leave MinimumFreeDiskSpace unchanged; values of 10 or more are stored. IsEverythingOk
        /// does not look at this value.
        /// </summary>
        private void MinFreeSpace_tb_TextChanged(object sender, EventArgs e)
        {
            int minimumFreeSpace = 0;

            try
            {
                minimumFreeSpace = Convert.ToInt32(this.MinFreeSpace_tb.Text);
            }
            catch
            {
                minimumFreeSpace = 0;
            }

            if (minimumFreeSpace < 10)
            {
                this.MinFreeSpace_tb.BackColor = System.Drawing.Color.Red;
            }
            else
            {
                this.MinFreeSpace_tb.BackColor = System.Drawing.Color.White;
                this.monitorSettings.MinimumFreeDiskSpace = minimumFreeSpace;
            }

            this.UpdateInfo();
        }
    }
}
