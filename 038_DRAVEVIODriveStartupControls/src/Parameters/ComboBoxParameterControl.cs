using System.ComponentModel;
using System.Drawing;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using ComboBox = DRAVEVIO.DriveStartup.Forms.ComboBox;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    [LocalizedDisplayName("SD.Toolbox.Controls.ComboBox.DisplayName")]
    [ToolboxBitmap(typeof(DRAVEVIO.DriveStartup.Forms.ComboBox), "Resources.DRAVEVIO.DriveStartup.Forms.ComboBox.bmp")]
    public partial class ComboBoxParameterControl : ParameterControl<DRAVEVIO.DriveStartup.Forms.ComboBox>
    {
        /// <summary>
        /// The base constructor builds the child controls.
        /// </summary>
        public ComboBoxParameterControl()
        {
        }
    }
}
