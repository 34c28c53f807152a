using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Forms;

namespace DRAVEVIO.DriveStartup.Controls.BitStatusControls
{
  /// <summary>
  /// Control that consist of bit indicator and discription text.
  /// BitNumber is used as bit discription in format "Bit number"
  /// </summary>
  [ToolboxBitmap(typeof (DRAVEVIO.DriveStartup.Forms.Button), "Resources.BitStatusControl.bmp")]
  public class BitStatusControl : UserControl, ITooltipControl
  {
    /// <summary>
    /// Backing value for BitNuber; the label text is rebuilt from it on each set, so the two stay
    /// in step only through the property setter.
    /// </summary>
    private int bitNuber;
    private System.ComponentModel.IContainer components;
    private DRAVEVIO.DriveStartup.Forms.ToolTip toolTip;

    private BitIndicator bitIndicator;
    private DRAVEVIO.DriveStartup.Forms.Label lbBitNumber;
    private DRAVEVIO.DriveStartup.Forms.Label lbBitDescription;

    /// <summary>
    /// Constructor
    /// </summary>
    public BitStatusControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Text placed near indicator.
    /// </summary>
    public virtual string BitDescription
    {
      get
      {
        return lbBitDescription.Text;
      }
      set
      {
        lbBitDescription.Text = value;
      }
    }

    /// <summary>
    /// Sets bit number. Bit number is displayed near to bit discription
    /// </summary>
    public virtual int BitNuber
    {
      get
      {
        return bitNuber;
      }
      set
      {
        bitNuber = value;
        // A value of 5 shows "Bit #5"; negative numbers are not rejected and show as "Bit #-3".
        lbBitNumber.Text = "Bit #" + bitNuber;
        // Clears any tooltip on the number label, so only the indicator and description carry the
        // tooltip text.
        toolTip.SetToolTip(lbBitNumber, "");
      }
    }

    /// <summary>
    /// Sets bit state.
    /// </summary>
    public virtual bool BitValue
    {
      get
      {
        return bitIndicator.Value;
      }
      set
      {
        bitIndicator.Value = value;
      }
    }

    /// <summary>
    /// Sets tooltip for bit control
    /// </summary>
    public virtual string Tooltip
    {
      set
      {
        // The same text goes to both the description and the indicator, so the getter can read it
        // back from the description label alone.
        toolTip.SetToolTip(lbBitDescription, value);
        toolTip.SetToolTip(bitIndicator, value);
      }
      get
      {
        return toolTip.GetToolTip(lbBitDescription);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
        // toolTip is already registered with components; it is disposed here explicitly as well.
        toolTip.Dispose();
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
      components = new System.ComponentModel.Container();
      lbBitNumber = new DRAVEVIO.DriveStartup.Forms.Label();
      lbBitDescription = new DRAVEVIO.DriveStartup.Forms.Label();
      bitIndicator = new BitIndicator();
      toolTip = new DRAVEVIO.DriveStartup.Forms.ToolTip(components);
      SuspendLayout();
      // 
      // lbBitNumber
      // 
      lbBitNumber.AutoSize = true;
      lbBitNumber.Location = new Point(4, 5);
      lbBitNumber.Name = "lbBitNumber";
      lbBitNumber.Size = new Size(26, 13);
      lbBitNumber.TabIndex = 1;
      lbBitNumber.Text = "Bit #";
      // 
      // lbBitDescription
      // 
      lbBitDescription.AutoSize = true;
      lbBitDescription.Location = new Point(63, 5);
      lbBitDescription.Name = "lbBitDescription";
      lbBitDescription.Size = new Size(0, 13);
      lbBitDescription.TabIndex = 2;
      // 
      // bitIndicator
      // 
      bitIndicator.Location = new Point(32, 0);
      bitIndicator.Name = "bitIndicator";
      bitIndicator.Size = new Size(23, 23);
      bitIndicator.TabIndex = 0;
      bitIndicator.Text = "bitIndicator";
      // 
      // BitStatusControl
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(lbBitDescription);
      Controls.Add(lbBitNumber);
      Controls.Add(bitIndicator);
      Name = "BitStatusControl";
      Size = new Size(237, 23);
      ResumeLayout(false);
      PerformLayout();
    }    
    #endregion
  }
}
