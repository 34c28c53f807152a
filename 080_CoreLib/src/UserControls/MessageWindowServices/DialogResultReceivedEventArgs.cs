/*
 * Carries a dialog's MessageBoxResult to handlers. Result starts as the enum default, None, until
 * it is assigned.
 */
using System.Windows;

namespace Core.Lib.UserControls.MessageWindowServices
{
    public class DialogResultReceivedEventArgs : System.EventArgs
    {
        private MessageBoxResult _result;

        public MessageBoxResult Result
        {
            get { return _result; }
            set { _result = value; }
        }

        public DialogResultReceivedEventArgs()
        {
        }
    }
}
