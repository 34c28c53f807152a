namespace DRAVEVIO.ParameterComparer.Plugins
{
  using System.ComponentModel;
  using System.Windows.Forms;

  using DRAVEVIO.DriveStartup.Controls;

  /// <summary>
  /// Plugin settings control for StepDefinitionFile plugin
  /// </summary>
  public class StepDefinitionPluginSettingsControl : UserControl
  {
    private System.ComponentModel.IContainer components;

    private FileChooser _uploadedfileChooser;
    private DRAVEVIO.DriveStartup.Forms.Label label2;

    /// <summary>
    /// Initializes a new instance of the <see cref="StepDefinitionPluginSettingsControl"/> class.
    /// </summary>
    public StepDefinitionPluginSettingsControl()
    {
      InitializeComponent();
      // The designer sets Filter to an empty string, so this line must run after
      // InitializeComponent or the .oslp filter would be lost.
      _uploadedfileChooser.Filter = "Operation Plugin Definition File (*.oslp)|*.oslp";
      Name = "StepDefinitionPluginSettingsControl";
    }

    /// <summary>
    /// Gets or sets the PrivateKey file.
    /// </summary>
    public string PrivateKeyFile
    {
      get
      {
        // Reads straight through to the chooser, so the value is whatever file the user last
        // picked or was assigned.
        return _uploadedfileChooser.FileName;
      }

      set
      {
        _uploadedfileChooser.FileName = value;
      }
    }


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Designer components are released only on an explicit Dispose call, not from finalization,
      // where managed objects must not be touched.
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.label2 = new DRAVEVIO.DriveStartup.Forms.Label();
      this._uploadedfileChooser = new DRAVEVIO.DriveStartup.Controls.FileChooser();
      this.SuspendLayout();
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(19, 21);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(64, 13);
      this.label2.TabIndex = 1;
      this.label2.Text = "Upload File";
      // 
      // _uploadedfileChooser
      // 
      this._uploadedfileChooser.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right;
      this._uploadedfileChooser.BackColor = System.Drawing.SystemColors.Control;
      this._uploadedfileChooser.FileName = "";
      this._uploadedfileChooser.Filter = "";
      this._uploadedfileChooser.Location = new System.Drawing.Point(87, 15);
      this._uploadedfileChooser.Multiselect = false;
      this._uploadedfileChooser.Name = "_uploadedfileChooser";
      this._uploadedfileChooser.Size = new System.Drawing.Size(341, 30);
      this._uploadedfileChooser.TabIndex = 0;
      // 
      // StepDefinitionPluginSettingsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.label2);
      this.Controls.Add(this._uploadedfileChooser);
      this.Name = "StepDefinitionPluginSettingsControl";
      this.Size = new System.Drawing.Size(447, 167);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
