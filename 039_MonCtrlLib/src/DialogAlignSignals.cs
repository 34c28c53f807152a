/*
 * A Windows Forms dialog for signal alignment: the user marks two alignment positions, sees each
 * one as a formatted time, and then starts or cancels the alignment. Every button handler only
 * forwards to the IMonitorControl given to the constructor. Chosen positions come back in through
 * SetAlignmentPosition1 and SetAlignmentPosition2. Captions are looked up with GetLangString keys
 * built by joining a prefix and a suffix, and FormatSeconds takes its number of decimals from the
 * sample interval in MonitorSettings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing;

namespace MonCtrlLib
{
  internal class DialogAlignSignals : Form, IDialogAlignSignals
  {
    private IMonitorControl monitorControl;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private Button buttonStart;
    private Label labelAlignmentPosition1;
    private Label labelAlignmentPosition2;
    private Button buttonAlignmentPosition2;
    private Button buttonAlignmentPosition1;
    private Button buttonCancel;
    private Label labelSetting;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal DialogAlignSignals(IMonitorControl monitorControl)
    {
      // Controls only exist after InitializeComponent, so this call must come before any caption
      // is set. The texts below replace the designer's default captions.
      InitializeComponent();

      // Stored before the form can be shown; the click handlers and FormatSeconds all reach the
      // monitor control through this property.
      MonitorCtrl = monitorControl;

      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Text = MonitorControl.GetLangString("STR_ALIGN_SIGNAL" + "_TITLE");

      // The two setting strings become two lines. labelSetting is not AutoSize, so longer text
      // wraps inside its fixed 302x73 area.
      string setting = MonitorControl.GetLangString("STR_ALIGN_SIGNAL" + "_SETTING1") + Environment.NewLine + MonitorControl.GetLangString("STR_ALIGN_SIGNAL" + "_SETTING2");

      buttonAlignmentPosition1.Text = MonitorControl.GetLangString("STR_ALIGN_SIGNAL" + "_POSITION1");
      buttonAlignmentPosition2.Text = MonitorControl.GetLangString("STR_ALIGN_SIGNAL" + "_POSITION2");
      buttonStart.Text = MonitorControl.GetLangString("STR_ALIGN_SIGNAL" + "_START");
      buttonCancel.Text = MonitorControl.GetLangString("STR_COMMON" + "_CLOSE");
      labelSetting.Text = setting;
    }

    private IMonitorControl MonitorCtrl
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return monitorControl; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { monitorControl = value; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetAlignmentPosition1(double seconds)
    {
      // The label keeps the designer text "none" until this is first called.
      labelAlignmentPosition1.Text = FormatSeconds(seconds);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetAlignmentPosition2(double seconds)
    {
      labelAlignmentPosition2.Text = FormatSeconds(seconds);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void buttonStart_Click(object sender, EventArgs e)
    {
      MonitorCtrl.Align();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void buttonCancel_Click(object sender, EventArgs e)
    {
      // The Close button only reports cancellation and does not close or hide the form itself.
      // With ControlBox off, the title bar has no close box either.
      MonitorCtrl.AlignCancelled();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void buttonAlignmentPosition1_Click(object sender, EventArgs e)
    {
      MonitorCtrl.SelectAlignmentPosition1();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void buttonAlignmentPosition2_Click(object sender, EventArgs e)
    {
      MonitorCtrl.SelectAlignmentPosition2();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Dispose(bool disposing)
    {
      // Designer components are released only on an explicit Dispose, not during finalization.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
      this.buttonAlignmentPosition1 = new System.Windows.Forms.Button();
      this.buttonAlignmentPosition2 = new System.Windows.Forms.Button();
      this.buttonStart = new System.Windows.Forms.Button();
      this.labelAlignmentPosition2 = new System.Windows.Forms.Label();
      this.labelAlignmentPosition1 = new System.Windows.Forms.Label();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.labelSetting = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // buttonAlignmentPosition1
      // 
      this.buttonAlignmentPosition1.Location = new System.Drawing.Point(47, 95);
      this.buttonAlignmentPosition1.Name = "buttonAlignmentPosition1";
      this.buttonAlignmentPosition1.Size = new System.Drawing.Size(75, 23);
      this.buttonAlignmentPosition1.TabIndex = 3;
      this.buttonAlignmentPosition1.Text = "Position 1";
      this.buttonAlignmentPosition1.UseVisualStyleBackColor = true;
      this.buttonAlignmentPosition1.Click += new System.EventHandler(this.buttonAlignmentPosition1_Click);
      // 
      // buttonAlignmentPosition2
      // 
      this.buttonAlignmentPosition2.Location = new System.Drawing.Point(187, 95);
      this.buttonAlignmentPosition2.Name = "buttonAlignmentPosition2";
      this.buttonAlignmentPosition2.Size = new System.Drawing.Size(75, 23);
      this.buttonAlignmentPosition2.TabIndex = 4;
      this.buttonAlignmentPosition2.Text = "Position 2";
      this.buttonAlignmentPosition2.UseVisualStyleBackColor = true;
      this.buttonAlignmentPosition2.Click += new System.EventHandler(this.buttonAlignmentPosition2_Click);
      // 
      // buttonStart
      // 
      this.buttonStart.Location = new System.Drawing.Point(47, 130);
      this.buttonStart.Name = "buttonStart";
      this.buttonStart.Size = new System.Drawing.Size(75, 23);
      this.buttonStart.TabIndex = 5;
      this.buttonStart.Text = "Start";
      this.buttonStart.UseVisualStyleBackColor = true;
      this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
      // 
      // labelAlignmentPosition2
      // 
      this.labelAlignmentPosition2.AutoSize = true;
      this.labelAlignmentPosition2.Location = new System.Drawing.Point(268, 100);
      this.labelAlignmentPosition2.Name = "labelAlignmentPosition2";
      this.labelAlignmentPosition2.Size = new System.Drawing.Size(28, 13);
      this.labelAlignmentPosition2.TabIndex = 2;
      this.labelAlignmentPosition2.Text = "none";
      // 
      // labelAlignmentPosition1
      // 
      this.labelAlignmentPosition1.AutoSize = true;
      this.labelAlignmentPosition1.Location = new System.Drawing.Point(128, 100);
      this.labelAlignmentPosition1.Name = "labelAlignmentPosition1";
      this.labelAlignmentPosition1.Size = new System.Drawing.Size(28, 13);
      this.labelAlignmentPosition1.TabIndex = 1;
      this.labelAlignmentPosition1.Text = "none";
      // 
      // buttonCancel
      // 
      this.buttonCancel.Location = new System.Drawing.Point(187, 130);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 0;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // labelSetting
      // 
      this.labelSetting.Location = new System.Drawing.Point(7, 9);
      this.labelSetting.Name = "labelSetting";
      this.labelSetting.Size = new System.Drawing.Size(302, 73);
      this.labelSetting.TabIndex = 6;
      this.labelSetting.Text = "";
      // 
      // DialogAlignSignals
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(321, 166);
      this.ControlBox = false;
      this.Controls.Add(this.labelSetting);
      this.Controls.Add(this.buttonStart);
      this.Controls.Add(this.buttonAlignmentPosition2);
      this.Controls.Add(this.buttonAlignmentPosition1);
      this.Controls.Add(this.labelAlignmentPosition2);
      this.Controls.Add(this.labelAlignmentPosition1);
      this.Controls.Add(this.buttonCancel);
      this.Name = "DialogAlignSignals";
      this.ShowIcon = false;
      this.Text = "Align Signals";
      this.TopMost = true;
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    /// <summary>
    /// The comma directly before the decimal point divides the value by 1000. The number of
    /// decimals follows how many trailing zeros SampleInterval has. For example, with an interval
    /// of 250000, the checks for 1000000 and 100000 fail and the check for 10000 matches. So c =
    /// 12345678 prints as "12345.68 s". An interval of 0 passes the first test and prints no
    /// decimals.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string FormatSeconds(double c)
    {
      string formatted;
      // The divisors are tested from largest to smallest, so the first match picks the fewest
      // decimals. Intervals not divisible by 10 fall through to six decimals.
      if (MonitorCtrl.MonitorSettings.SampleInterval % 1000000 == 0)
        formatted = c.ToString("0,. s", System.Globalization.CultureInfo.InvariantCulture);
      else if (MonitorCtrl.MonitorSettings.SampleInterval % 100000 == 0)
        formatted = c.ToString("0,.0 s", System.Globalization.CultureInfo.InvariantCulture);
      else if (MonitorCtrl.MonitorSettings.SampleInterval % 10000 == 0)
        formatted = c.ToString("0,.00 s", System.Globalization.CultureInfo.InvariantCulture);
      else if (MonitorCtrl.MonitorSettings.SampleInterval % 1000 == 0)
        formatted = c.ToString("0,.000 s", System.Globalization.CultureInfo.InvariantCulture);
      else if (MonitorCtrl.MonitorSettings.SampleInterval % 100 == 0)
        formatted = c.ToString("0,.0000 s", System.Globalization.CultureInfo.InvariantCulture);
      else if (MonitorCtrl.MonitorSettings.SampleInterval % 10 == 0)
        formatted = c.ToString("0,.00000 s", System.Globalization.CultureInfo.InvariantCulture);
      else
        formatted = c.ToString("0,.000000 s", System.Globalization.CultureInfo.InvariantCulture);

      return formatted;
    }

    #region IDialogAlignSignals Members
    /// <summary>
    /// These explicit interface members forward to the inherited Form methods, so callers can show
    /// or hide the dialog through IDialogAlignSignals alone.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    DialogResult IDialogAlignSignals.ShowDialog()
    {
      return ShowDialog();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IDialogAlignSignals.Show()
    {
      Show();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IDialogAlignSignals.Hide()
    {
      Hide();
    }

    #endregion
  }
}
