/*
 * Shows a yes/no message box with the given text and caption and returns the chosen button.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Utils
{
    public class UserInputService : IUserInputService
    {
        public DialogResult AskYesNo(string msg, string caption)
        {
            return MessageBox.Show(msg, caption, MessageBoxButtons.YesNo);
        }
    }
}
