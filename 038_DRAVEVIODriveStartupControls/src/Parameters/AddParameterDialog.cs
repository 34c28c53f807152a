/*
 * Hosts a ParameterBrowser with OK and Cancel buttons. The browser gets its content only when the
 * form is shown, from a ParameterBrowserPresenter built from the injected group browser and logger
 * manager and initialised with PredefinedChannel, so that channel must be set before showing.
 * Selection mode and the selected parameters pass straight through to the browser. The presenter
 * is disposed together with the form.
 */
using System;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    /// <summary>
    /// Picks parameters to add to a plot or logger: the parameter browser over the registered group
    /// browser, read from the predefined channel's board when one is set; OK hands on the selection.
    /// </summary>
    public class AddParameterDialog : ScalableForm, IParametersSelectorForChannel
    {
        private readonly ParameterBrowser parameterBrowser = new ParameterBrowser { Dock = DockStyle.Fill };
        private readonly IGroupBrowser groupBrowser;
        private readonly IDSLoggerManager loggerManager;
        private ParameterBrowserPresenter presenter;

        public AddParameterDialog(IGroupBrowser groupBrowser, IDSLoggerManager loggerManager)
        {
            this.groupBrowser = groupBrowser;
            this.loggerManager = loggerManager;
            var ok = new System.Windows.Forms.Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new System.Windows.Forms.Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(parameterBrowser);
            // Both buttons dock at the bottom. Cancel, added last, is laid out first, so it sits
            // at the very bottom with OK above it.
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Read in OnShown, so a value assigned after the form is shown is not passed to the
        /// presenter.
        /// </summary>
        public IChannelInfo PredefinedChannel { get; set; }

        public bool EnableMultiSelection
        {
            get => parameterBrowser.EnableMultiSelection;
            set => parameterBrowser.EnableMultiSelection = value;
        }

        public IParameter[] SelectedParameters => parameterBrowser.SelectedParameters;

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Created only once, so a later OnShown reuses the same presenter and just re-runs
            // Initialize.
            if (presenter == null)
                presenter = new ParameterBrowserPresenter(groupBrowser, parameterBrowser, loggerManager);
            presenter.Initialize(PredefinedChannel);
        }

        protected override void Dispose(bool disposing)
        {
            // The presenter is null if the form was never shown. Clearing it stops a second
            // Dispose call from disposing it twice.
            presenter?.Dispose();
            presenter = null;
            base.Dispose(disposing);
        }
    }
}
