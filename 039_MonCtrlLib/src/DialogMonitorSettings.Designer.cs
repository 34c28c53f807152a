namespace MonCtrlLib
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Core.Lib.UserControls.MessageWindowServices;
    using Core.Lib.Interface;

    partial class DialogMonitorSettings
    {

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.OKButton = new System.Windows.Forms.Button();
            this.FolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.Duration_lbl = new System.Windows.Forms.Label();
            this.ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.Monitor_cb = new System.Windows.Forms.RadioButton();
            this.AutoStart_cb = new System.Windows.Forms.RadioButton();
            this.StartDateTime_dtp = new System.Windows.Forms.DateTimePicker();
            this.SampleIntervalMs_lbl = new System.Windows.Forms.Label();
            this.SampleIntervallMs_cb = new System.Windows.Forms.ComboBox();
            this.KeineAutoFunktion_rb = new System.Windows.Forms.RadioButton();
            this.ZeitIntervallAnzeigen_cb = new System.Windows.Forms.RadioButton();
            this.lbFreespaceDiskDrive = new System.Windows.Forms.Label();
            this.TbCyclesAverage = new System.Windows.Forms.TextBox();
            this.TbCyclesSignals = new System.Windows.Forms.TextBox();
            this.SignalsUsed_lbl = new System.Windows.Forms.Label();
            this.lbFreeSpace = new System.Windows.Forms.Label();
            this.SelectFile_tb = new System.Windows.Forms.TextBox();
            this.SelectSignalPath_btn = new System.Windows.Forms.Button();
            this.SelectDataDir_lbl = new System.Windows.Forms.Label();
            this.MinFreeSpace_lbl = new System.Windows.Forms.Label();
            this.MinFreeSpace_tb = new System.Windows.Forms.TextBox();
            this.ComposerNumberOfSignals_cb = new System.Windows.Forms.ComboBox();
            this.NumberOfSignals_lbl = new System.Windows.Forms.Label();
            this.StartGb = new System.Windows.Forms.GroupBox();
            this.ResultGb = new System.Windows.Forms.GroupBox();
            this.SampleRate_lbl = new System.Windows.Forms.Label();
            this.ExportOldFormat_cb = new System.Windows.Forms.CheckBox();
            this.SaveConfigToFile_btn = new System.Windows.Forms.Button();
            this.LoadConfigFromFie_btn = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            this.StartGb.SuspendLayout();
            this.ResultGb.SuspendLayout();
            this.SuspendLayout();
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(376, 370);
            this.OKButton.Margin = new System.Windows.Forms.Padding(4);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(100, 28);
            this.OKButton.TabIndex = 7;
            this.OKButton.Text = "";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // Duration_lbl
            // 
            this.Duration_lbl.BackColor = System.Drawing.Color.White;
            this.Duration_lbl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Duration_lbl.Font = new System.Drawing.Font("", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Duration_lbl.Location = new System.Drawing.Point(24, 271);
            this.Duration_lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Duration_lbl.Name = "Duration_lbl";
            this.Duration_lbl.Size = new System.Drawing.Size(809, 87);
            this.Duration_lbl.TabIndex = 12;
            // 
            // ErrorProvider
            // 
            this.ErrorProvider.ContainerControl = this;
            // 
            // Monitor_cb
            // 
            this.Monitor_cb.AutoSize = true;
            this.Monitor_cb.Location = new System.Drawing.Point(41, 35);
            this.Monitor_cb.Margin = new System.Windows.Forms.Padding(4);
            this.Monitor_cb.Name = "Monitor_cb";
            this.Monitor_cb.Size = new System.Drawing.Size(81, 21);
            this.Monitor_cb.TabIndex = 0;
            this.Monitor_cb.TabStop = true;
            this.Monitor_cb.Text = "";
            this.Monitor_cb.UseVisualStyleBackColor = true;
            this.Monitor_cb.CheckedChanged += new System.EventHandler(this.Monitor_cb_CheckedChanged);
            // 
            // AutoStart_cb
            // 
            this.AutoStart_cb.AutoSize = true;
            this.AutoStart_cb.Location = new System.Drawing.Point(41, 79);
            this.AutoStart_cb.Margin = new System.Windows.Forms.Padding(4);
            this.AutoStart_cb.Name = "AutoStart_cb";
            this.AutoStart_cb.Size = new System.Drawing.Size(75, 21);
            this.AutoStart_cb.TabIndex = 1;
            this.AutoStart_cb.TabStop = true;
            this.AutoStart_cb.Text = "";
            this.AutoStart_cb.UseVisualStyleBackColor = true;
            this.AutoStart_cb.CheckedChanged += new System.EventHandler(this.AutoStart_cb_CheckedChanged);
            // 
            // StartDateTime_dtp
            // 
            this.StartDateTime_dtp.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.StartDateTime_dtp.Location = new System.Drawing.Point(177, 76);
            this.StartDateTime_dtp.Margin = new System.Windows.Forms.Padding(4);
            this.StartDateTime_dtp.Name = "StartDateTime_dtp";
            this.StartDateTime_dtp.Size = new System.Drawing.Size(160, 23);
            this.StartDateTime_dtp.TabIndex = 3;
            this.StartDateTime_dtp.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
            // 
            // SampleIntervalMs_lbl
            // 
            this.SampleIntervalMs_lbl.Location = new System.Drawing.Point(261, 18);
            this.SampleIntervalMs_lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.SampleIntervalMs_lbl.Name = "SampleIntervalMs_lbl";
            this.SampleIntervalMs_lbl.Size = new System.Drawing.Size(120, 16);
            this.SampleIntervalMs_lbl.TabIndex = 4;
            this.SampleIntervalMs_lbl.Text = "";
            this.SampleIntervalMs_lbl.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // SampleIntervallMs_cb
            // 
            this.SampleIntervallMs_cb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SampleIntervallMs_cb.FormattingEnabled = true;
            this.SampleIntervallMs_cb.Location = new System.Drawing.Point(385, 14);
            this.SampleIntervallMs_cb.Margin = new System.Windows.Forms.Padding(4);
            this.SampleIntervallMs_cb.Name = "SampleIntervallMs_cb";
            this.SampleIntervallMs_cb.Size = new System.Drawing.Size(77, 24);
            this.SampleIntervallMs_cb.TabIndex = 5;
            this.SampleIntervallMs_cb.SelectedIndexChanged += new System.EventHandler(this.SampleIntervallMs_cb_SelectionChangeCommitted);
            // 
            // KeineAutoFunktion_rb
            // 
            this.KeineAutoFunktion_rb.AutoSize = true;
            this.KeineAutoFunktion_rb.Location = new System.Drawing.Point(33, 40);
            this.KeineAutoFunktion_rb.Margin = new System.Windows.Forms.Padding(4);
            this.KeineAutoFunktion_rb.Name = "KeineAutoFunktion_rb";
            this.KeineAutoFunktion_rb.Size = new System.Drawing.Size(83, 21);
            this.KeineAutoFunktion_rb.TabIndex = 0;
            this.KeineAutoFunktion_rb.TabStop = true;
            this.KeineAutoFunktion_rb.Text = "";
            this.KeineAutoFunktion_rb.UseVisualStyleBackColor = true;
            this.KeineAutoFunktion_rb.CheckedChanged += new System.EventHandler(this.KeineAutoFunktion_rb_CheckedChanged);
            // 
            // ZeitIntervallAnzeigen_cb
            // 
            this.ZeitIntervallAnzeigen_cb.AutoSize = true;
            this.ZeitIntervallAnzeigen_cb.Location = new System.Drawing.Point(33, 79);
            this.ZeitIntervallAnzeigen_cb.Margin = new System.Windows.Forms.Padding(4);
            this.ZeitIntervallAnzeigen_cb.Name = "ZeitIntervallAnzeigen_cb";
            this.ZeitIntervallAnzeigen_cb.Size = new System.Drawing.Size(80, 21);
            this.ZeitIntervallAnzeigen_cb.TabIndex = 1;
            this.ZeitIntervallAnzeigen_cb.TabStop = true;
            this.ZeitIntervallAnzeigen_cb.Text = "";
            this.ZeitIntervallAnzeigen_cb.UseVisualStyleBackColor = true;
            this.ZeitIntervallAnzeigen_cb.CheckedChanged += new System.EventHandler(this.ZeitIntervallAnzeigen_cb_CheckedChanged);
            // 
            // lbFreespaceDiskDrive
            // 
            this.lbFreespaceDiskDrive.AutoSize = true;
            this.lbFreespaceDiskDrive.Location = new System.Drawing.Point(147, 83);
            this.lbFreespaceDiskDrive.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbFreespaceDiskDrive.Name = "lbFreespaceDiskDrive";
            this.lbFreespaceDiskDrive.Size = new System.Drawing.Size(62, 17);
            this.lbFreespaceDiskDrive.TabIndex = 11;
            this.lbFreespaceDiskDrive.Text = "";
            this.lbFreespaceDiskDrive.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // TbCyclesAverage
            // 
            this.TbCyclesAverage.Location = new System.Drawing.Point(227, 78);
            this.TbCyclesAverage.Margin = new System.Windows.Forms.Padding(4);
            this.TbCyclesAverage.Name = "TbCyclesAverage";
            this.TbCyclesAverage.Size = new System.Drawing.Size(43, 22);
            this.TbCyclesAverage.TabIndex = 11;
            this.TbCyclesAverage.TextChanged += new System.EventHandler(this.TbFreespaceValue_TextChanged);
            // 
            // TbCyclesSignals
            // 
            this.TbCyclesSignals.Location = new System.Drawing.Point(295, 78);
            this.TbCyclesSignals.Margin = new System.Windows.Forms.Padding(4);
            this.TbCyclesSignals.Name = "TbCyclesSignals";
            this.TbCyclesSignals.Size = new System.Drawing.Size(37, 22);
            this.TbCyclesSignals.TabIndex = 12;
            this.TbCyclesSignals.TextChanged += new System.EventHandler(this.TbCyclesSignals_TextChanged);
            // 
            // SignalsUsed_lbl
            // 
            this.SignalsUsed_lbl.AutoSize = true;
            this.SignalsUsed_lbl.Location = new System.Drawing.Point(275, 83);
            this.SignalsUsed_lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.SignalsUsed_lbl.Name = "SignalsUsed_lbl";
            this.SignalsUsed_lbl.Size = new System.Drawing.Size(16, 17);
            this.SignalsUsed_lbl.TabIndex = 13;
            this.SignalsUsed_lbl.Text = "";
            this.SignalsUsed_lbl.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lbFreeSpace
            // 
            this.lbFreeSpace.AutoSize = true;
            this.lbFreeSpace.Location = new System.Drawing.Point(339, 83);
            this.lbFreeSpace.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbFreeSpace.Name = "lbFreeSpace";
            this.lbFreeSpace.Size = new System.Drawing.Size(30, 17);
            this.lbFreeSpace.TabIndex = 14;
            this.lbFreeSpace.Text = "";
            this.lbFreeSpace.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // SelectFile_tb
            // 
            this.SelectFile_tb.Enabled = false;
            this.SelectFile_tb.Location = new System.Drawing.Point(163, 197);
            this.SelectFile_tb.Margin = new System.Windows.Forms.Padding(4);
            this.SelectFile_tb.Name = "SelectFile_tb";
            this.SelectFile_tb.Size = new System.Drawing.Size(548, 22);
            this.SelectFile_tb.TabIndex = 0;
            // 
            // SelectSignalPath_btn
            // 
            this.SelectSignalPath_btn.Location = new System.Drawing.Point(728, 197);
            this.SelectSignalPath_btn.Margin = new System.Windows.Forms.Padding(4);
            this.SelectSignalPath_btn.Name = "SelectSignalPath_btn";
            this.SelectSignalPath_btn.Size = new System.Drawing.Size(100, 28);
            this.SelectSignalPath_btn.TabIndex = 1;
            this.SelectSignalPath_btn.Text = "";
            this.SelectSignalPath_btn.UseVisualStyleBackColor = true;
            this.SelectSignalPath_btn.Click += new System.EventHandler(this.SelectSignalPath_btn_Click);
            // 
            // SelectDataDir_lbl
            // 
            this.SelectDataDir_lbl.AutoSize = true;
            this.SelectDataDir_lbl.Location = new System.Drawing.Point(36, 200);
            this.SelectDataDir_lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.SelectDataDir_lbl.Name = "SelectDataDir_lbl";
            this.SelectDataDir_lbl.Size = new System.Drawing.Size(106, 17);
            this.SelectDataDir_lbl.TabIndex = 2;
            this.SelectDataDir_lbl.Text = "";
            // 
            // MinFreeSpace_lbl
            // 
            this.MinFreeSpace_lbl.AutoSize = true;
            this.MinFreeSpace_lbl.Location = new System.Drawing.Point(271, 235);
            this.MinFreeSpace_lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.MinFreeSpace_lbl.Name = "MinFreeSpace_lbl";
            this.MinFreeSpace_lbl.Size = new System.Drawing.Size(554, 17);
            this.MinFreeSpace_lbl.TabIndex = 3;
            this.MinFreeSpace_lbl.Text = "";
            // 
            // MinFreeSpace_tb
            // 
            this.MinFreeSpace_tb.Location = new System.Drawing.Point(163, 227);
            this.MinFreeSpace_tb.Margin = new System.Windows.Forms.Padding(4);
            this.MinFreeSpace_tb.Name = "MinFreeSpace_tb";
            this.MinFreeSpace_tb.Size = new System.Drawing.Size(99, 22);
            this.MinFreeSpace_tb.TabIndex = 4;
            this.MinFreeSpace_tb.TextChanged += new System.EventHandler(this.MinFreeSpace_tb_TextChanged);
            // 
            // ComposerNumberOfSignals_cb
            // 
            this.ComposerNumberOfSignals_cb.FormattingEnabled = true;
            this.ComposerNumberOfSignals_cb.Items.AddRange(new object[] {
            "",
            "",
            "",
            "",
            "",
            "",
            "",
            ""});
            this.ComposerNumberOfSignals_cb.Location = new System.Drawing.Point(651, 9);
            this.ComposerNumberOfSignals_cb.Margin = new System.Windows.Forms.Padding(4);
            this.ComposerNumberOfSignals_cb.Name = "ComposerNumberOfSignals_cb";
            this.ComposerNumberOfSignals_cb.Size = new System.Drawing.Size(77, 24);
            this.ComposerNumberOfSignals_cb.TabIndex = 24;
            this.ComposerNumberOfSignals_cb.SelectedIndexChanged += new System.EventHandler(this.ComposerNumberOfSignals_cb_SelectedIndexChanged);
            // 
            // NumberOfSignals_lbl
            // 
            this.NumberOfSignals_lbl.Location = new System.Drawing.Point(501, 18);
            this.NumberOfSignals_lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.NumberOfSignals_lbl.Name = "NumberOfSignals_lbl";
            this.NumberOfSignals_lbl.Size = new System.Drawing.Size(141, 16);
            this.NumberOfSignals_lbl.TabIndex = 23;
            this.NumberOfSignals_lbl.Text = "";
            this.NumberOfSignals_lbl.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // StartGb
            // 
            this.StartGb.Controls.Add(this.Monitor_cb);
            this.StartGb.Controls.Add(this.AutoStart_cb);
            this.StartGb.Controls.Add(this.StartDateTime_dtp);
            this.StartGb.Font = new System.Drawing.Font("", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StartGb.Location = new System.Drawing.Point(24, 56);
            this.StartGb.Margin = new System.Windows.Forms.Padding(4);
            this.StartGb.Name = "StartGb";
            this.StartGb.Padding = new System.Windows.Forms.Padding(4);
            this.StartGb.Size = new System.Drawing.Size(381, 127);
            this.StartGb.TabIndex = 25;
            this.StartGb.TabStop = false;
            this.StartGb.Text = "";
            // 
            // ResultGb
            // 
            this.ResultGb.Controls.Add(this.KeineAutoFunktion_rb);
            this.ResultGb.Controls.Add(this.ZeitIntervallAnzeigen_cb);
            this.ResultGb.Controls.Add(this.lbFreespaceDiskDrive);
            this.ResultGb.Controls.Add(this.TbCyclesAverage);
            this.ResultGb.Controls.Add(this.lbFreeSpace);
            this.ResultGb.Controls.Add(this.TbCyclesSignals);
            this.ResultGb.Controls.Add(this.SignalsUsed_lbl);
            this.ResultGb.Location = new System.Drawing.Point(443, 56);
            this.ResultGb.Margin = new System.Windows.Forms.Padding(4);
            this.ResultGb.Name = "ResultGb";
            this.ResultGb.Padding = new System.Windows.Forms.Padding(4);
            this.ResultGb.Size = new System.Drawing.Size(381, 127);
            this.ResultGb.TabIndex = 26;
            this.ResultGb.TabStop = false;
            this.ResultGb.Text = "";
            // 
            // SampleRate_lbl
            // 
            this.SampleRate_lbl.AutoSize = true;
            this.SampleRate_lbl.Location = new System.Drawing.Point(472, 18);
            this.SampleRate_lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.SampleRate_lbl.Name = "SampleRate_lbl";
            this.SampleRate_lbl.Size = new System.Drawing.Size(26, 17);
            this.SampleRate_lbl.TabIndex = 27;
            this.SampleRate_lbl.Text = "";
            this.SampleRate_lbl.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // ExportOldFormat_cb
            // 
            this.ExportOldFormat_cb.AutoSize = true;
            this.ExportOldFormat_cb.Checked = true;
            this.ExportOldFormat_cb.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ExportOldFormat_cb.Location = new System.Drawing.Point(65, 18);
            this.ExportOldFormat_cb.Margin = new System.Windows.Forms.Padding(4);
            this.ExportOldFormat_cb.Name = "ExportOldFormat_cb";
            this.ExportOldFormat_cb.Size = new System.Drawing.Size(109, 21);
            this.ExportOldFormat_cb.TabIndex = 28;
            this.ExportOldFormat_cb.Text = "";
            this.ExportOldFormat_cb.UseVisualStyleBackColor = true;
            this.ExportOldFormat_cb.CheckedChanged += new System.EventHandler(this.ExportOldFormat_cb_CheckedChanged);
            // 
            // SaveConfigToFile_btn
            // 
            this.SaveConfigToFile_btn.Location = new System.Drawing.Point(625, 370);
            this.SaveConfigToFile_btn.Margin = new System.Windows.Forms.Padding(4);
            this.SaveConfigToFile_btn.Name = "SaveConfigToFile_btn";
            this.SaveConfigToFile_btn.Size = new System.Drawing.Size(100, 28);
            this.SaveConfigToFile_btn.TabIndex = 29;
            this.SaveConfigToFile_btn.Text = "";
            this.SaveConfigToFile_btn.UseVisualStyleBackColor = true;
            this.SaveConfigToFile_btn.Click += new System.EventHandler(this.SaveConfigToFile_btn_Click);
            // 
            // LoadConfigFromFie_btn
            // 
            this.LoadConfigFromFie_btn.Location = new System.Drawing.Point(733, 370);
            this.LoadConfigFromFie_btn.Margin = new System.Windows.Forms.Padding(4);
            this.LoadConfigFromFie_btn.Name = "LoadConfigFromFie_btn";
            this.LoadConfigFromFie_btn.Size = new System.Drawing.Size(100, 28);
            this.LoadConfigFromFie_btn.TabIndex = 30;
            this.LoadConfigFromFie_btn.Text = "";
            this.LoadConfigFromFie_btn.UseVisualStyleBackColor = true;
            this.LoadConfigFromFie_btn.Click += new System.EventHandler(this.LoadConfigFromFile_btn_Click);
            // 
            // DialogMonitorSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(852, 406);
            this.Controls.Add(this.LoadConfigFromFie_btn);
            this.Controls.Add(this.SaveConfigToFile_btn);
            this.Controls.Add(this.ExportOldFormat_cb);
            this.Controls.Add(this.SampleRate_lbl);
            this.Controls.Add(this.ResultGb);
            this.Controls.Add(this.StartGb);
            this.Controls.Add(this.ComposerNumberOfSignals_cb);
            this.Controls.Add(this.NumberOfSignals_lbl);
            this.Controls.Add(this.MinFreeSpace_tb);
            this.Controls.Add(this.MinFreeSpace_lbl);
            this.Controls.Add(this.SelectDataDir_lbl);
            this.Controls.Add(this.SelectSignalPath_btn);
            this.Controls.Add(this.SelectFile_tb);
            this.Controls.Add(this.Duration_lbl);
            this.Controls.Add(this.SampleIntervallMs_cb);
            this.Controls.Add(this.SampleIntervalMs_lbl);
            this.Controls.Add(this.OKButton);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogMonitorSettings";
            this.ShowIcon = false;
            this.Text = "";
            this.Load += new System.EventHandler(this.DialogMonitorSettings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            this.StartGb.ResumeLayout(false);
            this.StartGb.PerformLayout();
            this.ResultGb.ResumeLayout(false);
            this.ResultGb.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label SelectDataDir_lbl;
        private System.Windows.Forms.FolderBrowserDialog FolderBrowser;
        private System.Windows.Forms.ErrorProvider ErrorProvider;
        private System.Windows.Forms.TextBox SelectFile_tb;
        private System.Windows.Forms.Label SampleRate_lbl;
        private System.Windows.Forms.Label Duration_lbl;
        private System.Windows.Forms.ComboBox ComposerNumberOfSignals_cb;
        private System.Windows.Forms.Label NumberOfSignals_lbl;
        private System.Windows.Forms.GroupBox ResultGb;
        private System.Windows.Forms.GroupBox StartGb;
        private System.Windows.Forms.RadioButton Monitor_cb;
        private System.Windows.Forms.RadioButton KeineAutoFunktion_rb;
        private System.Windows.Forms.Label lbFreeSpace;
        private System.Windows.Forms.Label lbFreespaceDiskDrive;
        private System.Windows.Forms.TextBox TbCyclesAverage;
        private System.Windows.Forms.TextBox TbCyclesSignals;
        private System.Windows.Forms.Label SignalsUsed_lbl;
        private System.Windows.Forms.RadioButton AutoStart_cb;
        private System.Windows.Forms.RadioButton ZeitIntervallAnzeigen_cb;
        private System.Windows.Forms.DateTimePicker StartDateTime_dtp;
        private System.Windows.Forms.ComboBox SampleIntervallMs_cb;
        private System.Windows.Forms.Label SampleIntervalMs_lbl;
        private System.Windows.Forms.Button SelectSignalPath_btn;
        private System.Windows.Forms.Label MinFreeSpace_lbl;
        private System.Windows.Forms.TextBox MinFreeSpace_tb;
        private System.Windows.Forms.CheckBox ExportOldFormat_cb;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button SaveConfigToFile_btn;
        private System.Windows.Forms.Button LoadConfigFromFie_btn;
    }
}
