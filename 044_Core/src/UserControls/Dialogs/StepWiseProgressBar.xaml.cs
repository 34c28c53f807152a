/*
 * Drives a dialog with a description, a step status line, a 0–100 progress bar and an optional
 * cancel button. CreateCustomWindow sets the toolbar-disable flag and the active drive's
 * control-block notification from isLnxDevice before showing the base window, and
 * CloseCustomWindow closes first and then clears both. Cancel runs the caller's CancelProcedure
 * and then disables the button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.Utils;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for StepWiseProgressBar.xaml
    /// </summary>
    public partial class StepWiseProgressBar : DialogControl
    {
        #region Properties

        readonly double ProgressBarMinimum = 0;
        readonly double ProgressBarMaximum = 100;
        private string DescriptionText;
        public Action CancelProcedure { get; set; }
        public System.Windows.Visibility CancelButtonVisibility {
            get { return this.Cancel.Visibility; }
            set {this.Cancel.Visibility = value; }
        }
        /// <summary>
        /// Before MessageBlock is loaded the text is only stored, and the Loaded handler copies it
        /// in later, so a description set before the dialog appears is not lost.
        /// </summary>
        public string Description { set {
                DescriptionText = value;
                if ( this.MessageBlock.IsLoaded)
                {
                    this.MessageBlock.Text = value;
                    this.MessageBlock.InvalidateVisual();
                } } }
        public System.Windows.Visibility ProgressBarVisibility {
            get { return this.Progress.Visibility; }
            set {this.Progress.Visibility = value; }
        }
        bool isLnxDevice=false;
        #endregion

        public void UpdateOperationStatus(string statustext)
        {
            StepMessage.Text = statustext;
        }
        /// <summary>
        /// Sets the bar to value rather than adding to it. Once Value reaches Maximum (100), later
        /// calls are ignored, so Increment(40) after reaching 100 leaves the bar at 100.
        /// </summary>
        public void Increment(int value)
        {
            if (this.Progress.Value < this.Progress.Maximum)
            {
                this.Progress.Value = value;
            }
        }
        public void Reset()
        {
            this.Progress.Value = this.Progress.Minimum;
        }
        public void Close()
        {
            CloseCustomWindow();
        }
        public void CreateCustomWindow()
        {
            InstanceContainer.DisableToolBar = this.isLnxDevice;
            if (InstanceContainer.ActiveDriveService.ActiveDrive != null)
            {
                InstanceContainer.ActiveDriveService.ActiveDrive.RaiseDriveControlBlockNotification(this.isLnxDevice);
            }
            base.CreateCustomWindow();

        }
        /// <summary>
        /// Reverses CreateCustomWindow: the window closes before the toolbar and drive block are
        /// released.
        /// </summary>
        public void CloseCustomWindow()
        {
            base.CloseCustomWindow();
            InstanceContainer.DisableToolBar = false;
            if (InstanceContainer.ActiveDriveService.ActiveDrive != null)
            {
                InstanceContainer.ActiveDriveService.ActiveDrive.RaiseDriveControlBlockNotification(false);
            }
        }
        #region Eventhandling
        private void Loaded(object sender, RoutedEventArgs e)
        {
            this.MessageBlock.Text = DescriptionText;
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            CancelOperation();
        }
        private void CancelOperation()
        {
            // Copying the handler to a local keeps the null check and the call on the same
            // delegate. With no handler set, the button is still disabled.
            var handler = this.CancelProcedure;
            if (handler != null)
                handler();
            this.Cancel.IsEnabled= false;
        }
        #endregion
        #region constructor
        /// <summary>
        /// isUnsIndeterminiated switches the bar to indeterminate mode. Cancel starts hidden until
        /// CancelButtonVisibility shows it.
        /// </summary>
        public StepWiseProgressBar(bool isUnsIndeterminiated = false)
        {
            this.ProgressBarMaximum = 100;
            this.InitializeComponent();
            this.Progress.Minimum = this.ProgressBarMinimum;
            this.Progress.Maximum = this.ProgressBarMaximum;
            this.Cancel.Visibility = Visibility.Hidden;
            this.Progress.IsIndeterminate = isUnsIndeterminiated;
        }
        #endregion
    }
}
