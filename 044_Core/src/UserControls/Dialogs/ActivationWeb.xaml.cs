/*
 * Shows a modal dialog with an embedded browser pointed at the activation site. Once the page
 * loads, it writes the held activation code into the page. After each navigation it looks for a
 * marker that marks the dialog as registered and closes it. ShowDialog starts the navigation
 * before building the window, the LoadCompleted and Navigated events drive the rest, and
 * IsRegistered reports the outcome.
 */
using Core.Common;
using Core.UserControls.Dialogs;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for ActivationWeb.xaml
    /// </summary>
    public partial class ActivationWeb : ModalDialogControl
    {
        String activationCode;
        bool registered = false;
        /// <summary>
        /// Always returns 0, so the return value carries no result; callers read the outcome
        /// through IsRegistered.
        /// </summary>
        public uint ShowDialog()
        {
            this.web.Navigate(new Uri(AppInfo.ActivationWebSite));
            this.ShowButtons = DialogEnums.ButtonShowType.None;
            this.SetValue(ModalDialogControl.CanResizeWithGripProperty, false);
            CreateCustomWindow(null);

            return 0;
        }
        public bool IsRegistered()
        {
            return registered;
        }
        private void CloseDialog()
        {
            this.Close();
        }

        void web_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // Queued at background priority so the fill runs after pending higher-priority
            // dispatcher work, not inside the load event itself.
            Application.Current.Dispatcher.BeginInvoke(new Action(OnDocumentLoaded), System.Windows.Threading.DispatcherPriority.Background, null);
        }

        private void OnDocumentLoaded()
        {
            FillActivationCode();
        }

        private void FillActivationCode()
        {
            mshtml.HTMLDocument doc = this.web.Document as mshtml.HTMLDocument;
            if (doc == null)
            {
                return;
            }
            IHTMLElement element = doc.getElementById(AT.APK);
            if (element != null)
            {
                element.innerText = activationCode;
                element.setAttribute(AT.OX, 1, 1);
            }
        }

        void web_Navigated(object sender, NavigationEventArgs e)
        {
            var doc = this.web.Document as mshtml.HTMLDocument;
            // Checks every element of one tag for an attribute containing the marker; the first
            // match sets registered, shows a message and closes, and later elements are skipped.
            IHTMLElementCollection collection = doc.getElementsByTagName(AT.XH_);
            foreach (IHTMLElement one in collection)
            {
                String id = one.getAttribute(AT.GVJQ, 0) as String;
                if (!String.IsNullOrEmpty(id))
                {
                    if (id.Contains(AT.CO))
                    {
                        registered = true;
                        MessageBox.Show("Activation completed.");
                        CloseDialog();
                        break;
                    }
                }
            }
        }
        public ActivationWeb()
        {
            InitializeComponent();
        }
    }
}
