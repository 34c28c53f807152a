namespace DRAVEVIO.DriveStartup.Controls.Views
{
    using System.ComponentModel;

    using Forms;

    /// <summary>
    /// The drive controller.
    /// </summary>
    public partial class DriveControler
    {
        /// <summary>
        /// The buttons controls.
        /// </summary>
        private ToolTip toolTipControl;
        private Button buttonUpdateDrive;
        private Button buttonStartDrive;
        private Button buttonResetDrive;
        private Panel driveControlPanel;
        private Button buttonStopDrive;
        private Button buttonLocalControl;
        private System.Windows.Forms.ComboBox buttonComboBoardId;
        private Label labelHoldRequest;
        private NumericTextBox numericReference;
        private Label referenceUnit;
        private Label reference;

        /// <summary>
        /// The components.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// The initialize component via Visual assistance tool
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DriveControler));
            this.driveControlPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
            this.buttonResetDrive = new DRAVEVIO.DriveStartup.Forms.Button();
            this.reference = new DRAVEVIO.DriveStartup.Forms.Label();
            this.buttonUpdateDrive = new DRAVEVIO.DriveStartup.Forms.Button();
            this.referenceUnit = new DRAVEVIO.DriveStartup.Forms.Label();
            this.labelHoldRequest = new DRAVEVIO.DriveStartup.Forms.Label();
            this.buttonStopDrive = new DRAVEVIO.DriveStartup.Forms.Button();
            this.buttonStartDrive = new DRAVEVIO.DriveStartup.Forms.Button();
            this.buttonLocalControl = new DRAVEVIO.DriveStartup.Forms.Button();
            this.toolTipControl = new DRAVEVIO.DriveStartup.Forms.ToolTip(this.components);
            this.buttonComboBoardId = new System.Windows.Forms.ComboBox();
            this.numericReference = new NumericTextBox();
            this.driveControlPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // driveControlPanel
            // 
            this.driveControlPanel.Controls.Add(this.reference);
            this.driveControlPanel.Controls.Add(this.numericReference);
            this.driveControlPanel.Controls.Add(this.buttonUpdateDrive);
            this.driveControlPanel.Controls.Add(this.referenceUnit);
            this.driveControlPanel.Controls.Add(this.labelHoldRequest);
            this.driveControlPanel.Controls.Add(this.buttonStopDrive);
            this.driveControlPanel.Controls.Add(this.buttonStartDrive);
            this.driveControlPanel.Location = new System.Drawing.Point(0, 3);
            this.driveControlPanel.Name = "driveControlPanel";
            this.driveControlPanel.Size = new System.Drawing.Size(260, 73);
            this.driveControlPanel.TabIndex = 1;
            // 
            // buttonResetDrive
            // 
            this.buttonResetDrive.Enabled = false;
            this.buttonResetDrive.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonResetDrive.Image = (System.Drawing.Image)(resources.GetObject("ResetDrive"));
            this.buttonResetDrive.Location = new System.Drawing.Point(34, 3);
            this.buttonResetDrive.Name = "buttonResetDrive";
            this.buttonResetDrive.Size = new System.Drawing.Size(29, 29);
            this.buttonResetDrive.TabIndex = 17;
            this.toolTipControl.SetToolTip(this.buttonResetDrive, "Reset");
            this.buttonResetDrive.UseVisualStyleBackColor = true;
            this.buttonResetDrive.Click += new System.EventHandler(this.ButtonResetDriveOnClick);
            // 
            // reference
            // 
            this.reference.AutoSize = true;
            this.reference.DisabledColor = null;
            this.reference.Location = new System.Drawing.Point(46, 57);
            this.reference.Name = "reference";
            this.reference.Size = new System.Drawing.Size(13, 13);
            this.reference.TabIndex = 14;
            this.reference.Text = "#Active reference cannot be read";
            // 
            // buttonUpdateDrive
            // 
            this.buttonUpdateDrive.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonUpdateDrive.Image = (System.Drawing.Image)(resources.GetObject("Update"));
            this.buttonUpdateDrive.Location = new System.Drawing.Point(99, 37);
            this.buttonUpdateDrive.Name = "buttonUpdateDrive";
            this.buttonUpdateDrive.Size = new System.Drawing.Size(29, 29);
            this.buttonUpdateDrive.TabIndex = 12;
            this.toolTipControl.SetToolTip(this.buttonUpdateDrive, "Update");
            this.buttonUpdateDrive.UseVisualStyleBackColor = true;
            this.buttonUpdateDrive.Click += new System.EventHandler(this.ButtonUpdateDriveOnClick);
            // 
            // referenceUnit
            // 
            this.referenceUnit.AutoSize = true;
            this.referenceUnit.DisabledColor = null;
            this.referenceUnit.Location = new System.Drawing.Point(1, 57);
            this.referenceUnit.Name = "referenceUnit";
            this.referenceUnit.Size = new System.Drawing.Size(46, 13);
            this.referenceUnit.TabIndex = 10;
            this.referenceUnit.Text = "Reference unit";
            // 
            // labelHoldRequest
            // 
            this.labelHoldRequest.AutoSize = true;
            this.labelHoldRequest.DisabledColor = null;
            this.labelHoldRequest.Location = new System.Drawing.Point(1, 40);
            this.labelHoldRequest.Name = "labelHoldRequest";
            this.labelHoldRequest.Size = new System.Drawing.Size(24, 13);
            this.labelHoldRequest.TabIndex = 9;
            this.labelHoldRequest.Text = "Hold request state is unknown";
            // 
            // buttonStopDrive
            // 
            this.buttonStopDrive.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonStopDrive.Image = (System.Drawing.Image)(resources.GetObject("StopDrive"));
            this.buttonStopDrive.Location = new System.Drawing.Point(165, 37);
            this.buttonStopDrive.Name = "buttonStopDrive";
            this.buttonStopDrive.Size = new System.Drawing.Size(29, 29);
            this.buttonStopDrive.TabIndex = 8;
            this.toolTipControl.SetToolTip(this.buttonStopDrive, "Stop");
            this.buttonStopDrive.UseVisualStyleBackColor = true;
            this.buttonStopDrive.Click += new System.EventHandler(this.ButtonStopDriveOnClick);
            // 
            // buttonStartDrive
            // 
            this.buttonStartDrive.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonStartDrive.Image = (System.Drawing.Image)(resources.GetObject("StartDrive"));
            this.buttonStartDrive.Location = new System.Drawing.Point(132, 37);
            this.buttonStartDrive.Name = "buttonStartDrive";
            this.buttonStartDrive.Size = new System.Drawing.Size(29, 29);
            this.buttonStartDrive.TabIndex = 7;
            this.toolTipControl.SetToolTip(this.buttonStartDrive, "Start");
            this.buttonStartDrive.UseVisualStyleBackColor = true;
            this.buttonStartDrive.Click += new System.EventHandler(this.ButtonStartDriveOnClick);
            // 
            // buttonLocalControl
            // 
            this.buttonLocalControl.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLocalControl.Image = (System.Drawing.Image)(resources.GetObject("Enable"));
            this.buttonLocalControl.Location = new System.Drawing.Point(1, 3);
            this.buttonLocalControl.Name = "buttonLocalControl";
            this.buttonLocalControl.Size = new System.Drawing.Size(29, 29);
            this.buttonLocalControl.TabIndex = 0;
            this.toolTipControl.SetToolTip(this.buttonLocalControl, "Local control");
            this.buttonLocalControl.UseVisualStyleBackColor = true;
            this.buttonLocalControl.Click += new System.EventHandler(this.ButtonLocalControlOnClick);
            // 
            // buttonComboBoardId
            // 
            this.buttonComboBoardId.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.buttonComboBoardId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.buttonComboBoardId.FormattingEnabled = true;
            this.buttonComboBoardId.Location = new System.Drawing.Point(75, 7);
            this.buttonComboBoardId.Name = "buttonComboBoardId";
            this.buttonComboBoardId.Size = new System.Drawing.Size(142, 21);
            this.buttonComboBoardId.TabIndex = 2;
            this.buttonComboBoardId.SelectedIndexChanged +=
                new System.EventHandler(this.buttonComboId_SelectionChanged);
            // 
            // numericReference
            // 
            this.numericReference.BackColor = System.Drawing.Color.White;
            this.numericReference.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numericReference.LimitWarningColor = System.Drawing.Color.DarkOrange;
            this.numericReference.Location = new System.Drawing.Point(48, 37);
            this.numericReference.Max = 0D;
            this.numericReference.Min = 0D;
            this.numericReference.Name = "numericReference";
            this.numericReference.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
            this.numericReference.Size = new System.Drawing.Size(48, 20);
            this.numericReference.TabIndex = 13;
            this.numericReference.Tooltip = "";
            this.numericReference.Value = double.NaN;
            this.numericReference.KeyDown +=
                new System.Windows.Forms.KeyEventHandler(this.UMAEnableButtonKeyPress);
            // 
            // DriveControler
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonResetDrive);
            this.Controls.Add(this.buttonLocalControl);
            this.Controls.Add(this.buttonComboBoardId);
            this.Controls.Add(this.driveControlPanel);
            this.Name = "DriveControler";
            this.Size = new System.Drawing.Size(264, 76);
            this.driveControlPanel.ResumeLayout(false);
            this.driveControlPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
