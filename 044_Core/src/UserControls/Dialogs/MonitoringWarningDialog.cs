/*
 * Shows a three-choice warning and reports which button closed it. ShowDialog fills in the message
 * and button captions, sizes the dialog from the measured text, then calls CreateCustomWindow and
 * returns _result. One of the three click handlers sets _result just before closing.
 */
using Core.Lib.Extensions;
using Core.Lib.Interface;
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for MonitoringWarningDialog.xaml
    /// </summary>
    public partial class MonitoringWarningDialog : ModalDialogControl, IComponentConnector
    {
        /// <summary>
        /// Holds the choice of the last button clicked. ShowDialog never resets it, so the value
        /// carries over between calls on the same instance.
        /// </summary>
        MonitorWarningOptions _result;

        public MonitoringWarningDialog()
        {
            InitializeComponent();
        }

        public MonitorWarningOptions ShowDialog(string title, string message, string cancelText, string continueText, string stopText)
        {
            string displayText = message.Replace("\n", Environment.NewLine);
            // Counts the line breaks after the replacement, and this count selects the height
            // formula below.
            int newLines = displayText.Count(s => s == '\n');

            DialogCanResizeWithGrip = false;
            ShowButtons = DialogEnums.ButtonShowType.Cancel;

            DialogTitle = title;

            txtMessage.Text = displayText;
            btnCancel.Content = cancelText;
            btnContinue.Content = continueText;
            btnStop.Content = stopText;

            if (newLines > 0)
            {
                double width = 0;
                double height = 0;
                this.GetStringDrawingSizeRaw(displayText, out width, out height);
                // Adds 30 for each line beyond the first to the measured height: with 3 breaks and
                // a measured height of 60, the height is 60 + 2 * 30 = 120.
                DialogHeight = (int)height + (newLines - 1) * 30;
                DialogWidth = (int)width;
            }
            else
            {
                double width = 0;
                double height = 0;
                this.GetStringDrawingSizeRaw(displayText, out width, out height);
                // Text with no line break gets a fixed 50 of extra height instead.
                DialogHeight = (int)height + 50;
                DialogWidth = (int)width;
            }

            CreateCustomWindow(null, true, true);
            // This is read only after CreateCustomWindow returns, so it reflects whichever button
            // handler ran before Close.
            return _result;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Each handler stores its choice before calling Close so that ShowDialog can return
            // it.
            _result = MonitorWarningOptions.Cancel;
            this.Close();
        }

        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            _result = MonitorWarningOptions.Continue;
            this.Close();
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            _result = MonitorWarningOptions.Stop;
            this.Close();
        }
    }
}
