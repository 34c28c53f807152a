/*
 * Contract that asks the user a yes/no question with a caption and returns a Windows Forms
 * DialogResult.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Utils;

public interface IUserInputService
{
	DialogResult AskYesNo(string msg, string caption);
}
