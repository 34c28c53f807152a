using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Utils;

#pragma warning disable 1591

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : DialogControl
        , IDisposable
    {
        #region Fields

        private bool isClosedByUser;
        private string message;
        private bool disposed = false;

        private ILocalizationProvider localizationProvider;
        private Action cancelProcedure;

        private bool blockWhileRunning;

        #endregion Fields

        /// <summary>
        /// blockWhileRunning disables the toolbar and the active drive's controls while shown.
        /// </summary>
        public ProgressDialog(bool blockWhileRunning, ILocalizationProvider localizationProvider)
        {
            InitializeComponent();
            this.BlockWhileRunning = blockWhileRunning;
            this.localizationProvider = localizationProvider;
            if (localizationProvider != null)
            {
                localizationProvider.LanguageChanging += this.localizationProvider_LanguageChanging;
            }

            this.UpdateLocalization();
        }

        #region Properties

        public System.Windows.Visibility CancelButtonVisibility
        {
            get => CancelButton.Visibility;
            set => CancelButton.Visibility = value;
        }

        #endregion Properties

        public Action CancelProcedure
        {
            get
            {
                return this.cancelProcedure;
            }

            set
            {
                this.cancelProcedure = value;
            }
        }

        public string Description
        {
            set
            {
                this.message = value;

                // Before the TextBlock is loaded, the text is only stored and is applied by
                // MessageBlock_Loaded.
                if (MessageBlock.IsLoaded)
                {
                    MessageBlock.Text = value;
                    MessageBlock.InvalidateVisual();
                }
            }
        }

        public Visibility ProgressBarVisibility
        {
            get => Progress.Visibility;
            set => Progress.Visibility = value;
        }

        private bool BlockWhileRunning
        {
            get
            {
                return this.blockWhileRunning;
            }

            set
            {
                this.blockWhileRunning = value;
            }
        }

        #region Methods
        public void Close()
        {
            this.CloseCustomWindow();
        }

        public override void CloseCustomWindow()
        {
            // Marks this close as deliberate, so OnClosed skips the cancel action when
            // base.CloseCustomWindow closes the window.
            this.isClosedByUser = true;

            this.DisableCloseButton = false;

            base.CloseCustomWindow();

            // Unlocking always happens on close, whatever BlockWhileRunning was, and only after
            // the base window has closed.
            InstanceContainer.DisableToolBar = false;

            var activeDrive = InstanceContainer.ActiveDriveService.ActiveDrive;
            if (activeDrive != null)
            {
                activeDrive.RaiseDriveControlBlockNotification(false);
            }
        }

        public override void CreateCustomWindow()
        {
            // The toolbar lock and drive notification are set before the window is shown, so they
            // are in force for the whole time it is open.
            InstanceContainer.DisableToolBar = this.BlockWhileRunning;

            var activeDrive = InstanceContainer.ActiveDriveService.ActiveDrive;
            if (activeDrive != null)
            {
                activeDrive.RaiseDriveControlBlockNotification(this.BlockWhileRunning);
            }

            // A null message is measured as empty text, so the needed width is then 30.
            var formattedText = new FormattedText(
                this.message ?? string.Empty,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(MessageBlock.FontFamily.ToString()),
                MessageBlock.FontSize,
                MessageBlock.Foreground,
                this.GetPixelsPerDip());

            // Adds 30 pixels to the measured text width for the margins and border. For example,
            // text measuring 250.7 px gives (int)250.7 + 30 = 280.
            int displayWidth = (int)formattedText.Width + 30;

            // The dialog only grows to fit the message. A preset DialogWidth larger than the text
            // is kept.
            if (this.DialogWidth < displayWidth)
            {
                this.DialogWidth = displayWidth;
            }

            base.CreateCustomWindow();
        }

        #endregion Methods

        #region Dispose methods

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Unsubscribing happens at most once. Later calls do nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    if (this.localizationProvider != null)
                    {
                        this.localizationProvider.LanguageChanging -= new System.EventHandler<LanguageChangedEventArgs>(this.localizationProvider_LanguageChanging);
                    }

                    this.localizationProvider = null;
                }

                // Note disposing has been done.
                disposed = true;
            }
        }

        #endregion Dispose methods

        #region Event handlers

        protected override void OnClosed(object sender, EventArgs e)
        {
            // Any close that did not go through CloseCustomWindow counts as a cancellation and
            // runs the cancel procedure.
            if (this.isClosedByUser == false)
            {
                this.DoCancelAction();
            }

            base.OnClosed(sender, e);
        }

        #endregion Event handlers

        #region Private

        private void DoCancelAction()
        {
            // The delegate is copied to a local before the null check, so the invoked value is the
            // one that was checked.
            var procedure = this.CancelProcedure;
            if (procedure != null)
            {
                procedure.Invoke();
            }
                        
            // The button is disabled even when no cancel procedure is set.
            this.CancelButton.IsEnabled = false;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DoCancelAction();
        }

        private void MessageBlock_Loaded(object sender, RoutedEventArgs e)
        {
            MessageBlock.Text = this.message;
        }

        private void localizationProvider_LanguageChanging(object sender, Core.Lib.Events.LanguageChangedEventArgs e)
        {
            this.UpdateLocalization();
        }

        private void UpdateLocalization()
        {
            var buttonTag = this.CancelButton;
            var provider = this.localizationProvider;
            object buttonContent;
            if (provider == null)
                buttonContent = null;
            else
                buttonContent = provider.GetTranslation("Cancel.Tag");
            // With no provider, the button content is cleared to null.
            buttonTag.Content = buttonContent;
        }
        #endregion Private
    }
}

#pragma warning restore 1591
