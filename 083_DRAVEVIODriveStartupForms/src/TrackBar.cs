/*
 * Derives from the Windows Forms TrackBar and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class TrackBar : global::System.Windows.Forms.TrackBar
{
}
