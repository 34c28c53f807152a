/*
 * Subclasses the Windows Forms ImageIndexConverter, running InitializeOpaque in its parameterless
 * constructor.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
    public partial class ImageIndexConverter : System.Windows.Forms.ImageIndexConverter
    {
        public ImageIndexConverter()
        {
            InitializeOpaque();
        }
    }
}
