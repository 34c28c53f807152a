/*
 * Derives from the Windows Forms WebBrowser and adds no members of its own.
 */
namespace DRAVEVIO.DriveStartup.Forms;

public class WebBrowser : global::System.Windows.Forms.WebBrowser
{
}
