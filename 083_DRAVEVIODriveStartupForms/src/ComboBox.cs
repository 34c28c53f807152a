using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace DRAVEVIO.DriveStartup.Forms
{
  /// <summary>
  /// Component describing an extension of the System.Windows.Forms.ComboBox.
  /// </summary>
  [ToolboxBitmap(typeof(ComboBox), 
                 "Resources.DRAVEVIO.DriveStartup.Forms.ComboBox.bmp")]
  public class ComboBox : System.Windows.Forms.ComboBox
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ComboBox"/> class.
    /// </summary>
    public ComboBox()
    {
      // Redrawing on resize keeps the custom border matching the new width and height.
      this.ResizeRedraw = true;
      this.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.Width = 140;
    }
    
    /// <summary>
    /// Processes Windows messages.
    /// </summary>
    /// <param name="m">The Windows Message to process.</param>
    protected override void WndProc(ref Message m)
    {
      // 0x000F is the paint message; simple-style combo boxes keep their default look and skip the
      // extra border.
      if (m.Msg == 0x000F && this.DropDownStyle != ComboBoxStyle.Simple)
      {
        base.WndProc(ref m);
        // Calling the base handler first lets the standard painting finish, so the border drawn
        // next sits on top and is not painted over.
        var dc = Win32.GetWindowDC(this.Handle);
        var graphics = System.Drawing.Graphics.FromHdc(dc);
        try
        {
          DrawControlBorder(this, graphics);
        }
        finally
        {
          // The window DC must be released on every path, even if drawing throws, or the device
          // context leaks.
          Win32.ReleaseDC(m.HWnd, dc);
          graphics.Dispose();
        }
      }
      else
        base.WndProc(ref m);
    }

    private static void DrawControlBorder(Control control, Graphics graphics)
    {
      // The rectangle covers the whole window from its own origin, because the window DC includes
      // the non-client area.
      var borderRect = new Rectangle(0, 0, control.Width, control.Height);
      ControlPaint.DrawBorder(graphics, borderRect, SystemColors.ControlDark, ButtonBorderStyle.Solid);
    }
  }
}
