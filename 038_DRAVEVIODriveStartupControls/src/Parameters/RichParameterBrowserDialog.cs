/*
 * Hosts a rich parameter browser in a sizable tool window and wires it to a presenter that the
 * constructor builds and hands to the browser control. The presenter is refreshed when the drive
 * connectivity service signals a reload while the form is visible and not disposed. When the
 * application language changes, the form retranslates its own text and that of every nested
 * text-initializing control. Showing the form starts the presenter, closing it cancels browsing,
 * and disposal cancels and disposes the presenter before releasing designer components.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Windows.Forms;
using Button = DRAVEVIO.DriveStartup.Forms.Button;
using FlowLayoutPanel = DRAVEVIO.DriveStartup.Forms.FlowLayoutPanel;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    public class RichParameterBrowserDialog : Forms.ScalableForm, IComponentTextInitialization
    {
        private readonly ApplicationLanguageChangedEvent _applicationLanguageChangedEvent;
        private readonly IDriveConnectivityService _driveConnclector;
        private readonly IEventAggregator _eventAggregator;
        private ParameterBrowserPresenter _presenter;
        /// <summary>
        /// Result captured on the first closing after each showing: OnShown resets it to None and
        /// OnClosed writes it back into DialogResult.
        /// </summary>
        private DialogResult _result;
        private System.ComponentModel.IContainer components;
        private Button cancelButton;
        private FlowLayoutPanel _buttonPanel;
        private RichParameterBrowser _richParameterBrowser;

        public RichParameterBrowserDialog(IGroupBrowser groupBrowser,
            ICommandRepository commandRepository,
            IEventAggregator eventAggregator,
            IParametersProvider parametersProvider,
            IDriveConnectivityService driveConnector,
            IUIService uiService,
            ApplicationLanguageChangedEvent applicationLanguageChangedEvent,
            IDSLoggerManager loggerManager)
        {
            _eventAggregator = eventAggregator;
            _applicationLanguageChangedEvent = applicationLanguageChangedEvent;

            // Must run first, because it creates the browser control and cancel button that the
            // text setup and the presenter use.
            InitializeComponent();

            InitializeComponentText();

            // The presenter gets the browser control as its view, and the control is then
            // initialized with that same presenter.
            _presenter = new RichParameterBrowserPresenter(groupBrowser, _richParameterBrowser, commandRepository,
                eventAggregator, parametersProvider, loggerManager) { DownloadParametersDefinition = true };

            _richParameterBrowser.Initialize(_presenter);

            _driveConnclector = driveConnector;

            // A null connectivity service is accepted, and the dialog then never refreshes on
            // reload requests.
            if (_driveConnclector != null)
            {
                _driveConnclector.ReloadSubscriptionRequestObservable.Subscribe(a =>
                {
                    // Reload notifications are dropped while the form is hidden or disposed, so
                    // only a visible dialog refreshes.
                    if (IsDisposed || !Visible)
                        return;

                    this.BeginInvokeOnGui(() => _presenter.Refresh());
                });
            }

            // The handler runs on the UI thread, and the true argument keeps a strong subscriber
            // reference, so the subscription holds this form alive.
            _applicationLanguageChangedEvent.Subscribe(args =>
            {
                InitializeComponentText();

                foreach (IComponentTextInitialization component in this.GetAllSubControls<IComponentTextInitialization>())
                    component.InitializeComponentText();
            }, ThreadOption.UIThread, true);
        }

        /// <summary>
        /// Publishes a hide request that names this view by its current, translated window title.
        /// </summary>
        public virtual void HideRequest()
        {
            var evt = _eventAggregator.GetEvent<ViewHideRequestEvent>();
            var args = new ViewHideRequestEventArgs {ViewContentName = Text};
            evt.Publish(args);
        }

        public virtual void InitializeComponentText()
        {
            // Guarded because the language event can still fire after disposal while the
            // subscription remains.
            if (IsDisposed)
                return;

            Text = Translator.Translate(Texts.TitleOnlineParameters);
            this.cancelButton.Text = Translator.Translate(Texts.ButtonCancel);
        }

        protected override void Dispose(bool disposing)
        {
            // Runs whatever the disposing flag is, and nulling the presenter makes any later close
            // or Dispose skip it through the null-conditional calls.
            _presenter?.CancelBrowsing();
            _presenter?.Dispose();
            _presenter = null;

            if (disposing)
            {
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override void OnClosed(EventArgs e)
        {
            DialogResult = _result;
            base.OnClosed(e);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // Only the first closing after a show records the result, so later changes during
            // close do not overwrite it.
            if (_result == DialogResult.None)
            {
                _result = DialogResult;
            }

            _presenter?.CancelBrowsing();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Reset on every showing, so a reused form captures a fresh result, before the
            // presenter starts loading.
            _result = DialogResult.None;

            _presenter.Initialize(null);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            HideRequest();
        }

        private void InitializeComponent()
        {
            this._richParameterBrowser = new RichParameterBrowser();
            this._buttonPanel = new FlowLayoutPanel();
            this.cancelButton = new Button();
            this._buttonPanel.SuspendLayout();
            this.SuspendLayout();

            // 
            // _richParameterBrowser
            // 
            this._richParameterBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this._richParameterBrowser.Location = new System.Drawing.Point(0, 0);
            this._richParameterBrowser.Name = "_richParameterBrowser";
            this._richParameterBrowser.Size = new System.Drawing.Size(410, 184);
            this._richParameterBrowser.TabIndex = 5;
            // 
            // _buttonPanel
            // 
            this._buttonPanel.Controls.Add(this.cancelButton);
            this._buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._buttonPanel.Location = new System.Drawing.Point(0, 184);
            this._buttonPanel.Name = "_buttonPanel";
            this._buttonPanel.Padding = new System.Windows.Forms.Padding(4);
            this._buttonPanel.Size = new System.Drawing.Size(410, 38);
            this._buttonPanel.TabIndex = 4;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(324, 7);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // RichParameterBrowserDialog
            // 
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(410, 222);
            this.Controls.Add(this._richParameterBrowser);
            this.Controls.Add(this._buttonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "RichParameterBrowserDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RichParameterBrowserDialog";
            this._buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
