/*
 * Shows a borderless sign-in window that loads an authorization page in an embedded browser and
 * waits for a redirect to a response address. Every navigation is checked against that address
 * prefix. The first match is stored in ResponseUri, its navigation is cancelled, and the dialog
 * closes with a true result for the caller to read.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Core.Lib.Localization;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.DrivesInstalledBase.Views
{
    public partial class DibAuthenticationWindow : Window
    {
        private Uri responseUri;

        public Uri ResponseUri
        {
            get { return responseUri; }
            private set { responseUri = value; }
        }

        private readonly string authorizationUrl;
        private readonly string responseUrl;

        public DibAuthenticationWindow(IEventAggregator eventAggregator, string authorizationUrl, string responseUrl)
        {
            this.authorizationUrl = authorizationUrl;
            this.responseUrl = responseUrl;

            InitializeComponent();

            LocalizationProvider provider = TryFindResource(LocalizationKeys.LocalizationProvider) as LocalizationProvider;
            if (provider != null)
                provider.Initialize(eventAggregator, this);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // The cursor is cleared only after a page loads, so the window cannot be dragged while
            // the wait cursor shows.
            if (e != null && Cursor == null)
            {
                if (e.ChangedButton == MouseButton.Left)
                    DragMove();
            }
        }

        private void WebBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Hack. Source: https://stackoverflow.com/a/1090330
            dynamic activeX = webControl.GetType().InvokeMember("ActiveXInstance", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, webControl, new object[] { });
            // This runs on every navigation, so the browser's dialog boxes stay suppressed.
            activeX.Silent = true;

            string absoluteUri = (e != null && e.Uri != null) ? e.Uri.AbsoluteUri : null;
            if (string.IsNullOrEmpty(absoluteUri))
                return;

            // The match is a case-insensitive prefix, so the response address followed by a query
            // string matches. The redirect target itself is never loaded.
            if (absoluteUri.StartsWith(responseUrl, StringComparison.OrdinalIgnoreCase))
            {
                e.Cancel = true;
                ResponseUri = e.Uri;

                DialogResult = true;
                Close();
            }
        }

        private void WebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // Each completed load shows the browser and hides the loading message.
            webControl.Visibility = Visibility.Visible;
            loadingMessage.Visibility = Visibility.Collapsed;
            Cursor = null;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // With an empty address nothing is loaded, so the loading message stays visible.
            if (!string.IsNullOrEmpty(authorizationUrl))
            {
                Cursor = Cursors.Wait;
                webControl.Navigate(authorizationUrl);
            }
        }
    }
}
