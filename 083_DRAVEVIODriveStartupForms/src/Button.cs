using System.Windows.Forms;
using System.Drawing;

namespace DRAVEVIO.DriveStartup.Forms
{
  /// <summary>
  /// Provides a button control with a flat style.
  /// </summary>
  [ToolboxBitmap(typeof(Button), 
                 "Resources.DRAVEVIO.DriveStartup.Forms.Button.bmp")]
  public class Button : System.Windows.Forms.Button
  {

    /// <summary>
    /// Initializes a new instance of the <see cref="Button"/> class. Sets
    /// the flat style of the Button.
    /// </summary>
    public Button()
      : base()
    {
      // Flat style is set in the constructor so every instance, including designer-created ones,
      // starts flat.
      FlatStyle = FlatStyle.Flat; 
    }    
  }
}
