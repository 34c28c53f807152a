/*
 * Shows the pre-sending wizard window and acts as its view model, because each window it creates
 * binds to this object. ShowDialog resets the region selector, the GDPR acceptance and the cancel
 * flag before each run, then turns the wizard outcome into a MessageBoxResult. When the window
 * closes, its wizard result becomes the dialog result, and a true result with a chosen region is
 * written back to the settings provider.
 */
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.UserControls;
using System.Windows;

namespace Core.Modules.DrivesInstalledBase.PreSendingWizard
{
    internal class PreSendingWindowProvider : BaseWindowProvider<PreSendingWindow>, IPreSendingWindowProvider, IPreSendingViewModel
    {
        #region Private Members

        IDibSettingsProvider settingsProvider = null;
        bool showGdprPage = true;
        IAuthenticationViewModel authenticationViewModel = null;
        IGdprViewModel gdprViewModel = null;
        IRegionSelectorViewModel regionSelectorViewModel = null;
        bool userCanceled = false;

        #endregion

        public PreSendingWindowProvider(Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator, IDibSettingsProvider settingsProvider,
            IAuthenticationViewModel authenticationViewModel, IGdprViewModel gdprViewModel, IRegionSelectorViewModel regionSelectorViewModel)
        {
            // eventAggregator is not declared in this class, so this sets the inherited member
            // that CreateWindow passes to each new window.
            this.eventAggregator = eventAggregator;
            this.settingsProvider = settingsProvider;
            this.authenticationViewModel = authenticationViewModel;
            this.gdprViewModel = gdprViewModel;
            this.regionSelectorViewModel = regionSelectorViewModel;
        }

        #region Public Properties
        public IAuthenticationViewModel AuthenticationViewModel
        {
            get { return authenticationViewModel; }
            private set { authenticationViewModel = value; }
        }

        public string AuthorizationCode => AuthenticationViewModel.Code;

        public IGdprViewModel GdprViewModel
        {
            get { return gdprViewModel; }
            private set { gdprViewModel = value; }
        }

        public IRegionSelectorViewModel RegionSelectorViewModel
        {
            get { return regionSelectorViewModel; }
            private set { regionSelectorViewModel = value; }
        }

        public bool ShowGdprPage
        {
            get { return showGdprPage; }
            set
            {
                // PropertyChanged is raised only when the value actually changes.
                if (showGdprPage != value)
                {
                    showGdprPage = value;
                    OnPropertyChanged(nameof(ShowGdprPage));
                }
            }
        }

        public bool UserCanceled
        {
            get { return userCanceled; }
            set { userCanceled = value; }
        }
        #endregion

        #region Public Methods
        public MessageBoxResult ShowDialog(bool fileRemovalWarningShown, bool showGdpr)
        {
            return ShowDialog(null, fileRemovalWarningShown, showGdpr);
        }

        public MessageBoxResult ShowDialog(Window owner, bool fileRemovalWarningShown, bool showGdpr)
        {
            // Each run starts from a clean state, with GDPR not accepted and no cancel recorded,
            // so nothing carries over from an earlier dialog.
            RegionSelectorViewModel.Initialize(fileRemovalWarningShown);
            ShowGdprPage = showGdpr;
            GdprViewModel.Accepted = false;
            UserCanceled = false;

            bool result = ShowDialog(owner);

            // A cancel takes precedence over the window result, so a canceled run returns Cancel
            // even if the call returned true. Otherwise true gives Yes and false gives No.
            if (UserCanceled)
            {
                return MessageBoxResult.Cancel;
            }

            if (result)
            {
                return MessageBoxResult.Yes;
            }

            return MessageBoxResult.No;
        }
        #endregion

        #region Protected Methods
        protected override PreSendingWindow CreateWindow()
        {
            PreSendingWindow window = new PreSendingWindow(eventAggregator);
            // The window reaches the three child view models and the flags above through this data
            // context.
            window.DataContext = this;
            return window;
        }

        protected override void OnWindowClosed(object sender, System.EventArgs e)
        {
            if (sender is PreSendingWindow window)
            {
                // This copy happens before the base handler runs, so DialogResult already holds
                // the wizard outcome when base.OnWindowClosed is called.
                DialogResult = window.WizardResult;
            }

            base.OnWindowClosed(sender, e);

            // The region is saved only when the result is true and an item is selected. A false or
            // null result, or no selection, leaves the stored server location unchanged.
            if (DialogResult == true && RegionSelectorViewModel?.SelectedItem != null)
            {
                // Save the selected region into the settings.
                settingsProvider.DibServerLocation = RegionSelectorViewModel.SelectedItem.Value;
            }
        }
        #endregion
    }
}
