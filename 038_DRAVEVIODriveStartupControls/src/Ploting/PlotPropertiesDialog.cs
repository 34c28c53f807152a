/*
 * Dialog for editing three integer plot settings: sampling interval, plot buffer size and x-axis
 * length. Callers set the properties before showing it, and each setter writes the value into its
 * text box. When a box loses focus, its Validating handler parses the text back into the backing
 * field, so the getters return the last accepted value. Errors go through SetTextFieldError to
 * both the error icon and the shared red label. The OK and Cancel buttons close the dialog with
 * their DialogResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls.Ploting {

    public class PlotPropertiesDialog: DRAVEVIO.DriveStartup.Forms.ScalableForm, IComponentTextInitialization {

        // The plot buffer size
        private int _newPlotBufferSize;

        // The new sampling interval
        private int _newSamplingIntervalMs;

        // The new lenght of the x.axis
        private int _newXAxisLenght;

        /// <summary>
        /// Owns errorProvider, so disposing it in Dispose also releases the provider.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DRAVEVIO.DriveStartup.Forms.Panel separatorPanel;
        private DRAVEVIO.DriveStartup.Forms.Button okButton;
        private DRAVEVIO.DriveStartup.Forms.Button cancelButton;
        private DRAVEVIO.DriveStartup.Forms.TextBox samplingIntervalTextBox;
        private DRAVEVIO.DriveStartup.Forms.TextBox plotBufferSizeTextBox;
        private DRAVEVIO.DriveStartup.Forms.Label samplingIntervalLabel;
        private DRAVEVIO.DriveStartup.Forms.Label plotBufferSizeLabel;
        private DRAVEVIO.DriveStartup.Forms.Label plotBufferSizeInfoLabel;
        private DRAVEVIO.DriveStartup.Forms.Label samplingIntervalInfoLabel;
        private DRAVEVIO.DriveStartup.Forms.TextBox xAxisLenghtTextBox;
        private DRAVEVIO.DriveStartup.Forms.Label xAxisLenghtLabel;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Label errorLabel;
        private DRAVEVIO.DriveStartup.Forms.Label xAxisLenghtInfoLabel;
        private InformationPanel informationPanel;

        /// <summary>
        /// Constructor, builds the plot property dialog.
        /// </summary>
        public PlotPropertiesDialog() {
            InitializeComponent();
            // Must follow InitializeComponent, because it writes into the controls created there.
            InitializeComponentText();
        }

        /// <summary>
        /// Initializes all texts.
        /// </summary>
        public virtual void InitializeComponentText() {
            // The method is public and can run after the form is closed, so this returns early
            // instead of writing to disposed controls.
            if (IsDisposed) {
                return;
            }
            this.Text = Translator.Translate(Texts.PlotPropertyWindowTitle);
            this.plotBufferSizeInfoLabel.Text = Translator.Translate(Texts.PlotBufferSize_Label);
            this.xAxisLenghtLabel.Text = Translator.Translate(Texts.PlotInterval_Label);
            this.informationPanel.Title = Translator.Translate(Texts.PlotPropertyInformationTitle);
            this.informationPanel.Text = Translator.Translate(Texts.PlotPropertyInformationText);
            this.samplingIntervalLabel.Text = Translator.Translate(Texts.PlotBufferSize_InfoText);
            // During construction MinimalSamplingInterval is still 0 unless a subclass sets it, so
            // the Load handler refreshes this label once callers have set the minimum.
            UpdateSamplingTimeLabel();
            this.plotBufferSizeLabel.Text = Translator.Translate(Texts.PlotWindowSample_InformationLabel);
            this.xAxisLenghtInfoLabel.Text = Translator.Translate(Texts.PlotTimeWindow_InformationLabel);
            this.okButton.Text = Translator.Translate(Texts.Ok_Button);
            this.cancelButton.Text = Translator.Translate(Texts.Cancel_Button);
        }

        /// <summary>
        /// Gets the minimum sampling interval.
        /// </summary>
        public virtual int MinimalSamplingInterval { get; set; }

        /// <summary>
        /// The plot buffer size.
        /// </summary>
        public virtual int PlotBufferSize {
            get {
                return _newPlotBufferSize;
            }
            set {
                // Only the box text changes here; no validation runs until the user leaves that
                // box.
                _newPlotBufferSize = value;
                plotBufferSizeTextBox.Text = _newPlotBufferSize.ToString();
            }
        }

        /// <summary>
        /// The sampling interval in ms.
        /// </summary>
        public virtual int SamplingInterval {
            get {
                return _newSamplingIntervalMs;
            }
            set {
                _newSamplingIntervalMs = value;
                samplingIntervalTextBox.Text = _newSamplingIntervalMs.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the length of the X-axis.
        /// </summary>
        public virtual int XAxisLenght {
            get {
                return _newXAxisLenght;
            }
            set {
                _newXAxisLenght = value;
                xAxisLenghtTextBox.Text = value.ToString();
            }
        }

        /// <summary>
        /// Cancel event for textfields
        /// </summary>
        private void XAxisLenghtTextBox_Validating(object sender, CancelEventArgs e) {
            // The lambda runs only on success, so a rejected entry leaves the previous length in
            // place.
            TextFieldValidator(e, sender, a => _newXAxisLenght = a);
        }

        /// <summary>
        /// Validator logic
        /// </summary>
        private void TextFieldValidator(CancelEventArgs e, object sender, Action<int> assignToVariable) {
            int retVal;
            // Setting Cancel keeps focus in the box until the entry passes. For example, "-5" or
            // "abc" is rejected and "0" is accepted.
            e.Cancel = !IsBiggerZeroInt((Control)sender, out retVal);
            if (!e.Cancel) {
                assignToVariable(retVal);
            }
        }

        /// <summary>
        /// Cancel event for textfields
        /// </summary>
        private void SamplingTimeTextBox_Validating(object sender, CancelEventArgs e) {
            int retVal = 0;

            // This handler never sets e.Cancel, so focus can leave the box while it holds text
            // that does not parse, and the stored interval keeps its earlier value.
            if (int.TryParse(samplingIntervalTextBox.Text, out retVal) == false) {
                SetTextFieldError((Control)sender, Translator.Translate(Texts.PlotPropertyErrorNoNumer));
                return;
            }

            // Values below the minimum are raised to it, not rejected. With a minimum of 10,
            // typing 3 stores 10 while the box still shows 3.
            if (retVal < MinimalSamplingInterval) {
                retVal = MinimalSamplingInterval;
            }
            _newSamplingIntervalMs = retVal;
            SetTextFieldError((Control)sender, string.Empty);
        }
        
        /// <summary>
        /// Logic for updating the sampling time label.
        /// </summary>
        private void UpdateSamplingTimeLabel() {
            // string.Format inserts MinimalSamplingInterval into the translated text.
            samplingIntervalInfoLabel.Text = string.Format(Translator.Translate(Texts.PlotTimeWindow_InfoText), MinimalSamplingInterval);
        }

        /// <summary>
        /// Updates the sampling time label when the dialog is loaded.
        /// </summary>
        private void PlotPropertiesDialog_Load(object sender, EventArgs e) {
            UpdateSamplingTimeLabel();
        }

        /// <summary>
        /// Error check logic for the integer textfields.
        /// </summary>
        private bool IsBiggerZeroInt(Control sender, out int retVal) {
            // TryParse fails on empty text, non-digit text, and values beyond int range. The
            // buffer box has MaxLength 6, but the x-axis box has no such limit.
            if (int.TryParse(sender.Text, out retVal) == false) {
                SetTextFieldError(sender, Translator.Translate(Texts.PlotPropertyErrorNoNumer));
                return false;
            }
            // Only negative values fail, so zero is accepted.
            if (retVal < 0) {
                SetTextFieldError(sender, Translator.Translate(Texts.PlotPropertyErrorBiggerZero));
                return false;
            }

            SetTextFieldError(sender, string.Empty);
            return true;
        }

        /// <summary>
        /// Sets an textfield error.
        /// </summary>
        private void SetTextFieldError(Control targetControl, string text) {
            // An empty text clears both the icon and the label. All fields share one label, so it
            // shows the message from the box validated last.
            errorProvider.SetError(targetControl, text);
            errorLabel.Text = text;
        }

        /// <summary>
        /// Cancel event for textfields
        /// </summary>
        private void PlotBufferSizeTextBox_Validating(object sender, CancelEventArgs e) {
            TextFieldValidator(e, sender, a => _newPlotBufferSize = a);
        }

        #region Dispose
        /// <summary>
        /// Releases the resources of this form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Managed components are released only on an explicit Dispose, not when finalizing.
            if (disposing) {
                if (components != null) { components.Dispose(); }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component layout
        /// <summary>
        /// Builds the controls of this form.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlotPropertiesDialog));
            this.separatorPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
            this.okButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.cancelButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.samplingIntervalTextBox = new DRAVEVIO.DriveStartup.Forms.TextBox();
            this.plotBufferSizeTextBox = new DRAVEVIO.DriveStartup.Forms.TextBox();
            this.samplingIntervalLabel = new DRAVEVIO.DriveStartup.Forms.Label();
            this.plotBufferSizeLabel = new DRAVEVIO.DriveStartup.Forms.Label();
            this.plotBufferSizeInfoLabel = new DRAVEVIO.DriveStartup.Forms.Label();
            this.samplingIntervalInfoLabel = new DRAVEVIO.DriveStartup.Forms.Label();
            this.xAxisLenghtTextBox = new DRAVEVIO.DriveStartup.Forms.TextBox();
            this.xAxisLenghtLabel = new DRAVEVIO.DriveStartup.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.errorLabel = new System.Windows.Forms.Label();
            this.xAxisLenghtInfoLabel = new DRAVEVIO.DriveStartup.Forms.Label();
            this.informationPanel = new InformationPanel();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // separatorPanel
            // 
            this.separatorPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.separatorPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.separatorPanel.Location = new System.Drawing.Point(10, 190);
            this.separatorPanel.Name = "separatorPanel";
            this.separatorPanel.Size = new System.Drawing.Size(378, 1);
            this.separatorPanel.TabIndex = 2;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.okButton.Location = new System.Drawing.Point(232, 197);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(313, 197);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // samplingIntervalTextBox
            // 
            this.samplingIntervalTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.samplingIntervalTextBox.Location = new System.Drawing.Point(114, 17);
            this.samplingIntervalTextBox.MaxLength = 6;
            this.samplingIntervalTextBox.Name = "samplingIntervalTextBox";
            this.samplingIntervalTextBox.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
            this.samplingIntervalTextBox.Size = new System.Drawing.Size(68, 20);
            this.samplingIntervalTextBox.TabIndex = 5;
            this.samplingIntervalTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.SamplingTimeTextBox_Validating);
            // 
            // plotBufferSizeTextBox
            // 
            this.plotBufferSizeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.plotBufferSizeTextBox.Location = new System.Drawing.Point(114, 53);
            this.plotBufferSizeTextBox.MaxLength = 6;
            this.plotBufferSizeTextBox.Name = "plotBufferSizeTextBox";
            this.plotBufferSizeTextBox.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
            this.plotBufferSizeTextBox.Size = new System.Drawing.Size(68, 20);
            this.plotBufferSizeTextBox.TabIndex = 6;
            this.plotBufferSizeTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.PlotBufferSizeTextBox_Validating);
            // 
            // samplingIntervalLabel
            // 
            this.samplingIntervalLabel.AutoSize = true;
            this.samplingIntervalLabel.Location = new System.Drawing.Point(12, 21);
            this.samplingIntervalLabel.Name = "samplingIntervalLabel";
            this.samplingIntervalLabel.Size = new System.Drawing.Size(90, 13);
            this.samplingIntervalLabel.TabIndex = 7;
            this.samplingIntervalLabel.Text = "Sampling interval";
            // 
            // plotBufferSizeLabel
            // 
            this.plotBufferSizeLabel.AutoSize = true;
            this.plotBufferSizeLabel.Location = new System.Drawing.Point(12, 57);
            this.plotBufferSizeLabel.Name = "plotBufferSizeLabel";
            this.plotBufferSizeLabel.Size = new System.Drawing.Size(79, 13);
            this.plotBufferSizeLabel.TabIndex = 8;
            this.plotBufferSizeLabel.Text = "Buffer size";
            // 
            // plotBufferSizeInfoLabel
            // 
            this.plotBufferSizeInfoLabel.Location = new System.Drawing.Point(207, 53);
            this.plotBufferSizeInfoLabel.Name = "plotBufferSizeInfoLabel";
            this.plotBufferSizeInfoLabel.Size = new System.Drawing.Size(187, 29);
            this.plotBufferSizeInfoLabel.TabIndex = 9;
            this.plotBufferSizeInfoLabel.Text = "Buffer size info";
            // 
            // samplingIntervalInfoLabel
            // 
            this.samplingIntervalInfoLabel.Location = new System.Drawing.Point(207, 16);
            this.samplingIntervalInfoLabel.Name = "samplingIntervalInfoLabel";
            this.samplingIntervalInfoLabel.Size = new System.Drawing.Size(187, 29);
            this.samplingIntervalInfoLabel.TabIndex = 10;
            this.samplingIntervalInfoLabel.Text = "Sampling interval info";
            // 
            // xAxisLenghtTextBox
            // 
            this.xAxisLenghtTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xAxisLenghtTextBox.Location = new System.Drawing.Point(114, 89);
            this.xAxisLenghtTextBox.Name = "xAxisLenghtTextBox";
            this.xAxisLenghtTextBox.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
            this.xAxisLenghtTextBox.Size = new System.Drawing.Size(68, 20);
            this.xAxisLenghtTextBox.TabIndex = 11;
            this.xAxisLenghtTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.XAxisLenghtTextBox_Validating);
            // 
            // xAxisLenghtLabel
            // 
            this.xAxisLenghtLabel.AutoSize = true;
            this.xAxisLenghtLabel.Location = new System.Drawing.Point(12, 91);
            this.xAxisLenghtLabel.Name = "xAxisLenghtLabel";
            this.xAxisLenghtLabel.Size = new System.Drawing.Size(92, 13);
            this.xAxisLenghtLabel.TabIndex = 12;
            this.xAxisLenghtLabel.Text = "X-axis length";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // errorLabel
            // 
            this.errorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.errorLabel.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
            this.errorLabel.Location = new System.Drawing.Point(17, 119);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new System.Drawing.Size(363, 18);
            this.errorLabel.TabIndex = 13;
            // 
            // xAxisLenghtInfoLabel
            // 
            this.xAxisLenghtInfoLabel.Location = new System.Drawing.Point(207, 92);
            this.xAxisLenghtInfoLabel.Name = "xAxisLenghtInfoLabel";
            this.xAxisLenghtInfoLabel.Size = new System.Drawing.Size(187, 29);
            this.xAxisLenghtInfoLabel.TabIndex = 14;
            this.xAxisLenghtInfoLabel.Text = "X-axis length info";
            // 
            // informationPanel
            // 
            this.informationPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.informationPanel.Image = ((System.Drawing.Image)(resources.GetObject("informationPanel.Image")));
            this.informationPanel.Location = new System.Drawing.Point(15, 131);
            this.informationPanel.Name = "informationPanel";
            this.informationPanel.Size = new System.Drawing.Size(373, 47);
            this.informationPanel.TabIndex = 15;
            this.informationPanel.Title = "Information";
            this.informationPanel.Text = "Information";
            this.informationPanel.AutoSize = true;
            // 
            // PlotPropertiesDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(400, 223);
            this.Controls.Add(this.informationPanel);
            this.Controls.Add(this.xAxisLenghtInfoLabel);
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.xAxisLenghtLabel);
            this.Controls.Add(this.xAxisLenghtTextBox);
            this.Controls.Add(this.samplingIntervalInfoLabel);
            this.Controls.Add(this.plotBufferSizeInfoLabel);
            this.Controls.Add(this.plotBufferSizeLabel);
            this.Controls.Add(this.samplingIntervalLabel);
            this.Controls.Add(this.plotBufferSizeTextBox);
            this.Controls.Add(this.samplingIntervalTextBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.separatorPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "PlotPropertiesDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Plot properties";
            this.Load += new System.EventHandler(this.PlotPropertiesDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
