/*
 * Runs a DIB authentication window and pulls a code out of the query string of the URI the window
 * ends on. CreateWindow builds each window from the DibLoginUrl and DibAuthenticationEndUrl
 * settings and clears the result state. When the window closes, OnWindowClosed parses the response
 * query into Code and sets DialogResult from whether a code was found. Code and ClosedByUser
 * therefore hold meaningful values only after the window has closed.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Views;
using Core.UserControls;
using Microsoft.Practices.Prism.Commands;

namespace Core.Modules.DrivesInstalledBase.Providers
{
    internal class DibAuthenticationProvider :
        BaseWindowProvider<DibAuthenticationWindow>, IDibAuthenticationProvider
    {
        private IDibSettingsProvider configurationProvider;

        public DibAuthenticationProvider(Microsoft.Practices.Prism.PubSubEvents.IEventAggregator eventAggregator, IDibSettingsProvider configurationProvider)
        {
            this.eventAggregator = eventAggregator;
            this.configurationProvider = configurationProvider;
        }
        
        public DelegateCommand<object> CloseCommand { get; private set; }

        public bool ClosedByUser { get; private set; }
        
        public string Code { get; private set; }

        /// <summary>
        /// A null window or a missing ResponseUri forces Code to empty, while an empty query leaves
        /// Code as CreateWindow set it. If the parsed query lacks the looked-up key, Code becomes
        /// null. Example: a query of ?LocCommon0027=abc yields Code "abc".
        /// </summary>
        protected internal void SetCode(DibAuthenticationWindow window)
        {
            if (window?.ResponseUri == null)
            {
                Code = string.Empty;
                return;
            }

            if (string.IsNullOrEmpty(window.ResponseUri.Query))
            {
                return;
            }

            NameValueCollection queryParams = HttpUtility.ParseQueryString(window.ResponseUri.Query);

            if (queryParams != null)
            {
                Code = (string)queryParams["LocCommon0027"];
            }
        }
        
        protected override DibAuthenticationWindow CreateWindow()
        {
            // Reset for each new window so a code or user-close flag from an earlier run does not
            // carry over.
            this.ClosedByUser = false;
            this.Code = string.Empty;

            return new DibAuthenticationWindow(eventAggregator,
                (string)configurationProvider[("DibLoginUrl")],
                (string)configurationProvider[("DibAuthenticationEndUrl")]);
        }

        protected override void Dispose(bool disposing)
        {
            this.configurationProvider = null;
            base.Dispose(disposing);
        }

        protected override void OnWindowClosed(object sender, EventArgs e)
        {
            if (sender is DibAuthenticationWindow window)
            {
                this.SetCode(window);
                // Null and empty codes both give a false result.
                this.DialogResult = !string.IsNullOrEmpty(this.Code);
            }

            base.OnWindowClosed(sender, e);
        }

        private bool CloseCommandCanExecute(object arg)
        {
            return true;
        }

        private void CloseCommandExecute(object arg)
        {
            // Flagged before CloseWindow so the flag is already set when the close handling runs.
            this.ClosedByUser = true;

            this.CloseWindow(arg as DibAuthenticationWindow, false);
        }
    }
}
