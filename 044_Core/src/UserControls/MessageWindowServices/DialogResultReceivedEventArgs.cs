/*
 * Event data with one settable MessageBoxResult value, exposed as Result.
 */
namespace Core.UserControls.MessageWindowServices {
    using System;
    using System.Windows;

    public class DialogResultReceivedEventArgs : EventArgs {
        public MessageBoxResult Result { get; set; }
    }
}
