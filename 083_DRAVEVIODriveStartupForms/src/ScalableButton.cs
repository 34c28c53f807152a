using System.Windows.Forms;
using System.Drawing;

namespace DRAVEVIO.DriveStartup.Forms
{
  /// <summary>
  /// Provides a button control with an autoscale feature.
  /// </summary>
  public class ScalableButton : Button
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ScalableButton"/> class.
    /// </summary>
    public ScalableButton()
    { }

    /// <summary>
    /// Scales down the control if required.
    /// </summary>
    /// <param name="factor">The factor by which the height and width of the
    /// control will be scaled.</param>
    /// <param name="specified">A value representing the bounds of
    /// the control that were specified when ScaleControl was called.</param>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      // All scaling is handed to Win32.ScaleDownControl instead of the base class, so the button
      // is meant to shrink but never grow.
      Win32.ScaleDownControl(this, factor, specified);
    }

    /// <summary>
    /// Keeping AutoSize off stops the text from resizing the button against the scaled bounds.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.AutoSize = false;
      this.ResumeLayout(false);
    }
  }
}
