/*
 * Subclasses the Windows Forms DateTimePicker, runs InitializeOpaque on construction, and carries
 * a LocalizedDisplayName attribute with the resource key shown.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Forms
{
    [LocalizedDisplayName("SD.Toolbox.Controls.DateTimePicker.DisplayName")]
    public partial class DateTimePicker : System.Windows.Forms.DateTimePicker
    {
        public DateTimePicker()
        {
            InitializeOpaque();
        }
    }
}
