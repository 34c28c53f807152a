/*
 * Shows a sign-in window whose embedded WebView2 browser opens a pairing address read from
 * configuration and passes the results to the view model. The constructor reads the address,
 * builds the XAML controls and sets the browser's creation options, all before the Loaded handler
 * assigns Source and so starts navigation. Each completed navigation goes to the view model,
 * except a disconnected one, which is reported as a connectivity error. Closing the window clears
 * the browser's cookies and releases it.
 */
using Core.Interfaces;
using Core.Lib.Interface;
using Core.CyvoFen.ViewModel;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using INS = Core.Lib.Business.CyvoFen.Constants;
namespace Core.CyvoFen.View
{
    /// <summary>
    /// Interaction logic for CyvoFenAuthView.xaml
    /// </summary>
    public partial class CyvoFenAuthView : Window
    {
        private readonly IConfigurationSettingsProvider _configSettings;
        private readonly CyvoFenAuthViewModel _viewModel;
        private Uri _cyvoFenTokenURL;
        public CyvoFenAuthView(IConfigurationSettingsProvider sp, CyvoFenAuthViewModel viewModel)
        {
            if (sp != null)
            {
                _configSettings = sp;
                // The Uri constructor throws if the configured value is missing or not a valid
                // absolute address; with no provider the address stays null.
                CyvoFenTokenURL = new Uri(_configSettings[INS.CyvoFenAuth.Config.S_PairingUrl]);
            }
            InitializeComponent();
            if (viewModel != null)
            {
                _viewModel = viewModel;
            }
            InitializeWebView();
        }

        public string GetLogoutToken => _viewModel.LogOutTokenString;

        public Uri CyvoFenTokenURL { get => _cyvoFenTokenURL; set => _cyvoFenTokenURL = value; }

        public string GetToken()
        {
            return _viewModel.GetToken();
        }

        private void InitializeWebView()
        {
            try
            {
                _viewModel.Logger.Info($"{INS.Messages.InitializeWebView}");
                // GetTempPath normally ends in a separator, so the folder sits directly inside the
                // user's temp directory.
                string tempFolderPath = Path.GetTempPath() + "NS5GCoreAsadmin";
                // Creation properties only take effect if set before the browser core is created,
                // which here happens when Source is assigned in the Loaded handler.
                webControl.CreationProperties = new CoreWebView2CreationProperties()
                {
                    UserDataFolder = tempFolderPath
                };
                webControl.CreationProperties.IsInPrivateModeEnabled = true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void W_Loaded(object sender, RoutedEventArgs e)
        {
            if (webControl != null)
            {
                webControl.Source = CyvoFenTokenURL;
            }
        }

        private void WebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Both checks must hold: a 404 without a disconnect still goes on to the view model as
            // a normal completion.
            if (e.HttpStatusCode != 200 && e.WebErrorStatus == CoreWebView2WebErrorStatus.Disconnected)
            {
                _viewModel.InternetConnectivityError();
                return;
            }

            _viewModel.Logger.Info($"{INS.Messages.NavigationCompleted}");
            _viewModel.WebView_LoadCompleted(sender, webControl.Source);
        }

        private void CyvoFenAuthView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (webControl != null)
                {
                    // The browser is only disposed once its core exists; cookies are deleted first
                    // so the next sign-in starts without a session.
                    if (webControl.CoreWebView2 != null)
                    {
                        webControl.CoreWebView2.CookieManager.DeleteAllCookies();
                        webControl.Dispose();
                        webControl = null;
                    }
                }
            }
            catch (Exception ex)
            {
                _viewModel.Logger.Error(string.Concat(INS.Messages.AuthView_Closing, ex.Message));
            }
        }
    }
}
