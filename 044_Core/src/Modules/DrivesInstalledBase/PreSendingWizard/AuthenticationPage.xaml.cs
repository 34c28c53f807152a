/*
 * Shows the view model's authorization address in an embedded browser on a wizard page and waits
 * for a redirect back. Navigation starts when the page loads or its data context changes, guarded
 * by a flag so it is not repeated while a load is pending. When loading completes, the loading
 * message is hidden and the browser shown. A navigation whose address begins with the expected
 * response is cancelled, stored on the view model as the response, and finishes the wizard.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

using ActiproSoftware.Windows.Controls.Wizard;

using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

using IEventAggregator = Microsoft.Practices.Prism.PubSubEvents.IEventAggregator;

namespace Core.Modules.DrivesInstalledBase.PreSendingWizard
{
    /// <summary>
    ///     Interaction logic for AuthenticationPage.xaml
    /// </summary>
    public partial class AuthenticationPage : ILocalizationProviderContainer
    {
        /// <summary>
        /// Set when navigation has started so Loaded and DataContextChanged do not both navigate;
        /// cleared again after each completed load.
        /// </summary>
        private bool _initialized;

        public ILocalizationProvider Localization => TryFindResource("Localization") as ILocalizationProvider;

        public AuthenticationPage()
        {
            InitializeComponent();
        }

        private IAuthenticationViewModel ViewModel
        {
            get => DataContext as IAuthenticationViewModel;
        }

        public void InitializeLocalizationProvider(IEventAggregator? eventAggregator)
        {
            var provider = Localization;
            if (provider is not null)
            {
                provider.Initialize(eventAggregator, this);
            }
        }

        /// <summary>
        /// Returns false without navigating when there is no view model or no address, so the flag
        /// stays false and the next event tries again.
        /// </summary>
        private bool InitializeAuthentication()
        {
            if (ViewModel is null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(ViewModel.AuthorizationServiceAddress))
            {
                return false;
            }

            // The wait cursor stays until WebControl_LoadCompleted clears it.
            Cursor = Cursors.Wait;

            webControl.Navigate(ViewModel.AuthorizationServiceAddress);
            return true;
        }

        private void WebControl_LoadCompleted(object sender, NavigationEventArgs e)
        {
            if (loadingMessage is not null)
            {
                loadingMessage.Visibility = Visibility.Collapsed;
            }
            if (webControl is not null)
            {
                webControl.Visibility = Visibility.Visible;
            }
            Cursor = null;
            // Clearing the flag lets a later Loaded or DataContextChanged event start navigation
            // again.
            _initialized = false;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (_initialized == true)
            {
                return;
            }

            _initialized = InitializeAuthentication();
        }

        private void Page_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_initialized == true)
            {
                return;
            }

            _initialized = InitializeAuthentication();
        }

        private void WebControl_Navigated(object sender, NavigationEventArgs e)
        {
            // Reads the browser's non-public ActiveXInstance through reflection and sets its
            // Silent property to true, which suppresses the control's dialog boxes.
            var activeX = webControl.GetType().InvokeMember("ActiveXInstance",
                    System.Reflection.BindingFlags.GetProperty |
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.NonPublic,
                    null, webControl, new object[] { });
            activeX.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, activeX, new object[] { true });
        }

        private void WebControl_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Matching is a case-insensitive prefix test, so an address with a query string
            // appended after the expected response still matches.
            if (ViewModel is null
                || string.IsNullOrEmpty(ViewModel.ExpectedResponse)
                || e is null 
                || string.IsNullOrEmpty(e.Uri?.AbsoluteUri)
                || !e.Uri.AbsoluteUri.StartsWith(ViewModel.ExpectedResponse, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // Cancelling stops the browser from loading the redirect target; only its URI is
            // needed.
            e.Cancel = true;
            ViewModel.Response = e.Uri;
            // With no wizard, the response is still stored but the page stays open.
            if (Wizard is null)
            {
                return;
            }

            Wizard.ExecuteFinish();
        }
    }
}
