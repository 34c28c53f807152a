/*
 * Hosts a parameter browser for one group browser at a time and lets the user edit a parameter's
 * value on double-click. SetGroupBrowser stores the provider and persister, builds a new
 * ParameterBrowserPresenter for the group, and shows the overlay label while the group is
 * inaccessible. AccessibilityChanged then starts or cancels browsing. Closing is cancelled
 * whenever the presenter's CancelBrowsing returns true, and the dialog result seen at the first
 * close attempt is restored in OnClosed. Language-change events re-translate this form and every
 * child control that supports it.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    /// <summary>
    /// This dialog is used to browse parameters.
    /// </summary>
    public partial class BrowseParametersDialog : ScalableForm, IComponentTextInitialization
    {
        private readonly ApplicationLanguageChangedEvent _applicationLanguageChangedEvent;
        private readonly IDSLoggerManager _logger;
        /// <summary>
        /// The current group browser; its AccessibilityChanged event is hooked only while it is
        /// current.
        /// </summary>
        private IGroupBrowser _groupBrowser;
        /// <summary>
        /// Result captured at the first close attempt since the dialog was shown; None means
        /// nothing has been captured yet.
        /// </summary>
        private DialogResult _dialogResult;
        /// <summary>
        /// This field and _parameterProvider are assigned only in SetGroupBrowser and stay null
        /// until then, which makes ParameterDoubleClick a no-op.
        /// </summary>
        private IParameterPersister _parameterPersister;
        private IParametersProvider _parameterProvider;
        /// <summary>
        /// Replaced with a new instance each time a different group browser is set.
        /// </summary>
        private ParameterBrowserPresenter _parameterBrowserPresenter;
        /// <summary>
        /// Kept so Dispose can unsubscribe.
        /// </summary>
        private SubscriptionToken _languageChangedSubscriptionToken;

        public BrowseParametersDialog(
            ApplicationLanguageChangedEvent applicationLanguageChangedEvent,
            IDSLoggerManager loggerManager)
        {
            _logger = loggerManager;
            InitializeComponent();
            InitializeComponentText();
            _applicationLanguageChangedEvent = applicationLanguageChangedEvent;
            // With keepSubscriberReferenceAlive true, the event holds this dialog strongly until
            // the Unsubscribe in Dispose. UIThread delivers the handler on the UI thread.
            _languageChangedSubscriptionToken = _applicationLanguageChangedEvent.Subscribe(arg => LanguageChangedEventHandler(), ThreadOption.UIThread, true);
        }

        /// <summary>
        /// Gets or sets a value indicating whether multiple parameters can be selected or only a single one.
        /// </summary>
        public virtual bool EnableMultiselection
        {
            // Pure pass-through to the designer's browser control, which is set to true by
            // default.
            get => _parameterBrowser.EnableMultiSelection;
            set => _parameterBrowser.EnableMultiSelection = value;
        }

        /// <summary>
        /// This method should set all translated names of user controls or other controls on a WinForm,<para/>
        /// E.g.    <code> toolStripMenuItem1.Text = Translator.Translate("Name of menu item"); </code><para/>
        /// No static resources ever!
        /// </summary>
        public virtual void InitializeComponentText()
        {
            // Called from the language event, so the guard avoids touching controls of a disposed
            // form.
            if (IsDisposed)
            {
                return;
            }

            // Replaces the untranslated placeholder texts set by the designer.
            Text = Translator.Translate("RemoteBrowse_Caption");
            _labelParametersDisabled.Text = Translator.Translate("RemoteBrowse_Browsing");
            _addWriteParameter.Text = Translator.Translate("RemoteBrowse_Add");
        }

        /// <summary>
        /// Handle double click on parameter by making it possible to change it in case we are online.
        /// </summary>
        public virtual void ParameterDoubleClick(object sender, ParameterEventArgs e)
        {
            if (_parameterProvider == null || _parameterPersister == null)
            {
                return;
            }

            WriteParameter(e.Parameter);
        }

        /// <summary>
        /// Sets browser of the category in edit mode.
        /// </summary>
        /// <param name="value">The browser of the selected category.</param>
        public virtual void SetGroupBrowser(
            IGroupBrowser value,
            IParametersProvider parametersProvider,
            IParameterPersister parametersPersister)
        {
            // Setting the same instance again is ignored. A null value is also ignored, keeping
            // the current browser, provider and persister.
            if (ReferenceEquals(value, _groupBrowser))
            {
                return;
            }

            if (value != null)
            {
                _parameterProvider = parametersProvider;
                _parameterPersister = parametersPersister;

                // Unhook the previous browser before it is replaced, so it no longer drives this
                // dialog.
                if (_groupBrowser != null)
                {
                    _groupBrowser.AccessibilityChanged -= RemoteBrowseDialogAccessibilityChanged;
                }

                // SetParameterBrowser reads _parameterProvider, so the provider must already be
                // assigned above.
                SetParameterBrowser(value);

                _groupBrowser = value;

                if (_groupBrowser != null)
                {
                    _groupBrowser.AccessibilityChanged += RemoteBrowseDialogAccessibilityChanged;

                    // If the group is inaccessible now, browsing is started later by the
                    // AccessibilityChanged handler.
                    if (_groupBrowser.IsAccessible)
                    {
                        _parameterBrowserPresenter.Initialize(null);
                    }
                }

                // The label and browser both fill the form; the label was added to Controls first,
                // so it lies on top and hides the browser while shown.
                _labelParametersDisabled.Visible = _groupBrowser == null || !_groupBrowser.IsAccessible;
            }
        }

        /// <summary>
        /// Make sure that the parameter browser presenter is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Events and the container are released only on explicit disposal, while the presenter
            // is disposed in both cases.
            if (disposing)
            {
                components?.Dispose();
                _applicationLanguageChangedEvent.Unsubscribe(_languageChangedSubscriptionToken);
                if (_groupBrowser != null)
                {
                    _groupBrowser.AccessibilityChanged -= RemoteBrowseDialogAccessibilityChanged;
                }
            }

            if (_parameterBrowserPresenter != null)
            {
                _parameterBrowserPresenter.Dispose();
            }

            _parameterBrowserPresenter = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// When browse dialog closes set the dialog result to what it was when the
        /// dialog closed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            // Reapplies the result captured in OnClosing, so the result chosen at the first close
            // attempt is the one the caller sees.
            DialogResult = _dialogResult;
            base.OnClosed(e);
        }

        /// <summary>
        /// Cancel browsing when leaving the form.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Only the first attempt after showing is captured; later attempts keep it.
            if (_dialogResult == DialogResult.None)
            {
                _dialogResult = DialogResult;
            }

            // Requires a presenter, so SetGroupBrowser must have run with a non-null value before
            // the form is closed.
            e.Cancel = _parameterBrowserPresenter.CancelBrowsing();
        }

        /// <summary>
        /// Set the dialog result as none when browse dialog is shown.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Reset on every show, so a reused dialog does not keep an old result.
            _dialogResult = DialogResult.None;
        }

        private void WriteParameter(IParameter parameter)
        {
            _logger.LogInformation("Start writing parameter: {address}", parameter.Address);
            // Snapshot taken before editing, so the value after the form closes can be compared
            // with it.
            var oldState = parameter.ValueInitialized;
            var oldValue = parameter.Value;
            // An uninitialized parameter is read first so the edit form has a current value to
            // show.
            if (!parameter.ValueInitialized)
            {
                _parameterProvider.ReadValue(parameter);
                oldValue = parameter.Value;
            }

            var writeForm = new WriteParameterValueForm(parameter, _applicationLanguageChangedEvent);

            try
            {
                if (writeForm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // Example: a value initialized at 5 that comes back as 5 is not written. An
                // uninitialized parameter is written on any OK, even if its value is unchanged.
                if (oldState && Equals(parameter.Value, oldValue))
                {
                    return;
                }

                // value changed or ValueInitialized==false
                var formattedValue = new FormattedValue { Value = parameter.Value.ToString() };

                // take over data item
                formattedValue.DataItem = (global::Core.Lib.Interface.IDataItem)parameter?.FormattedValue?.DataItem;

                // The written value is the parameter's Value as a string, carrying over the
                // existing DataItem.
                _parameterPersister.WriteValue(parameter, formattedValue);
            }
            finally
            {
                // Runs on the early returns as well, so the form is always disposed.
                writeForm?.Dispose();
            }
        }

        private void SetParameterBrowser(IGroupBrowser value)
        {
            // Stops the old presenter's browsing before it is replaced.
            if (_parameterBrowserPresenter != null)
            {
                _parameterBrowserPresenter.CancelBrowsing();
            }

            _parameterBrowserPresenter = new ParameterBrowserPresenter(
                value,
                _parameterBrowser,
                _logger);
            // Handed over before Initialize, so the presenter has its provider when the control
            // binds to it.
            _parameterBrowserPresenter.ParameterProvider = _parameterProvider;
            _parameterBrowser.Initialize(_parameterBrowserPresenter);
        }

        private void RemoteBrowseDialogAccessibilityChanged()
        {
            // Every control update goes through InvokeOnGui, so the handler does not assume it
            // runs on the UI thread.
            FormsExtensions.InvokeOnGui(_labelParametersDisabled, l => l.Visible = !_groupBrowser.IsAccessible);

            if (_groupBrowser.IsAccessible)
            {
                // A null argument is passed here, as in the other Initialize calls, to start
                // browsing again.
                FormsExtensions.InvokeOnGui(_parameterBrowser, p => _parameterBrowserPresenter.Initialize(null));
            }
            else
            {
                FormsExtensions.InvokeOnGui(_parameterBrowser, p => _parameterBrowserPresenter.CancelBrowsing());
            }
        }

        private void LanguageChangedEventHandler()
        {
            InitializeComponentText();

            // Child controls that implement the same interface re-translate themselves too.
            foreach (IComponentTextInitialization e in this.GetAllSubControls<IComponentTextInitialization>())
            {
                e.InitializeComponentText();
            }
        }

        private void _addWriteParameter_Click(object sender, EventArgs e)
        {
            // Restarts browsing: cancel, clear the displayed items, then reload if the group is
            // accessible.
            _parameterBrowserPresenter.CancelBrowsing();
            _parameterBrowser.Clear();

            if (_groupBrowser.IsAccessible)
            {
                _parameterBrowserPresenter.Initialize(null);
            }
        }

        private void BrowseParametersDialog_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Escape reaches the form even when a child control has focus.
            if (e.KeyCode != Keys.Escape)
            {
                return;
            }

            // Set before Close so that OnClosing captures Cancel as the dialog result.
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
