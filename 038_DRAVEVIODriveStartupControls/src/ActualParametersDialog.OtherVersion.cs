/*
 * Hosts an actual-parameters view inside a dialog and keeps the values it shows in step with drive
 * reads, drive writes and channel reloads. Each constructor that takes a view adds it to panel1,
 * and the one that also takes a translation service translates the title and Cancel button. Read
 * events are matched against BaseParameterItems on a background task and written into the view.
 * Write events are matched by a rebuilt OPC address and applied on the GUI thread.
 * GetAllChannelInfo reloads offline values per channel, using a cancellation source replaced on
 * each call and the IsReloadingParameters flag, which also causes write updates to be dropped
 * while a reload runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autofac;
using Autofac.Features.AttributeFilters;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Resources;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>View for <see cref="IActualParametersDialogView"/>.</summary>
    public partial class ActualParametersDialog : ScalableForm, IWizardView, IActualParametersDialogView,
                                                  IComponentTextInitialization {
        /// <summary>Actual parameters.</summary>
        protected IActualParametersView actualParametersDialogView;
        /// <summary>Translation manager service.</summary>
        protected ITranslationManagerService translationManagerService;

        #region Constructors

        /// <summary>Default constructor.</summary>
        public ActualParametersDialog() {
            InitializeComponent();

            // Taken after InitializeComponent, so the designed size becomes the floor and the user
            // cannot shrink the dialog below its laid-out controls.
            this.MinimumSize = this.Size;
        }

#pragma warning disable 1591
        [Obsolete("Use constructor with additional TranslationManagerService service. This constructor will be " +
                  "removed in the next release.")]
#pragma warning restore 1591
        public ActualParametersDialog(IWizardTaskView wizardTaskView, IActualParametersView view) : this() {
            this.actualParametersDialogView = view;

            // The view must be a UserControl; any other implementation of IActualParametersView
            // throws InvalidCastException at this cast.
            this.panel1.Controls.Add((UserControl)this.actualParametersDialogView);

            // Called after the view is added so the title and cancel button are translated once
            // the dialog is assembled; this overload has no translation service, so the designer
            // text is kept.
            if (this.translationManagerService != null) {
                this.PopulateComponentLanguage();
            }
        }

        /// <summary>Actual parameters dialog constructor.</summary>
        /// <param name="wizardTaskView">Wizard task view.</param>
        /// <param name="view">Actual parameters dialog view.</param>
        /// <param name="translationManagerService">Translation manager service.</param>
        public ActualParametersDialog(IWizardTaskView wizardTaskView,
                                      IActualParametersView view,
                                      ITranslationManagerService translationManagerService) : this() {
            this.actualParametersDialogView = view;
            this.translationManagerService = translationManagerService;

            this.panel1.Controls.Add((UserControl)this.actualParametersDialogView);

            // Runs after the view is added and the service is stored, because
            // PopulateComponentLanguage reads translationManagerService without a null check.
            this.PopulateComponentLanguage();
        }

#pragma warning disable 1591
        [Obsolete("Use constructor with additional TranslationManagerService service. This constructor will be " +
                  "removed in the next release.")]
#pragma warning restore 1591
        public ActualParametersDialog(IComponent owner) : base(owner) { }

        /// <summary>Actual parameters dialog constructor.</summary>
        /// <param name="owner">Owner.</param>
        /// <param name="translationManagerService">Translation manager service.</param>
        public ActualParametersDialog(IComponent owner,
                                      ITranslationManagerService translationManagerService) : base(owner) {
            // No translation is applied here, so the title and Cancel text stay as designed until
            // PopulateComponentLanguage is called.
            this.translationManagerService = translationManagerService;
        }

#pragma warning disable 1591
        [Obsolete("Use constructor with additional TranslationManagerService service. This constructor will be " +
                  "removed in the next release.")]
#pragma warning restore 1591
        public ActualParametersDialog(IContainer container) : base(container) { }

        /// <summary>Actual parameters dialog constructor.</summary>
        /// <param name="container">Container.</param>
        /// <param name="translationManagerService">Translation manager service.</param>
        public ActualParametersDialog(IContainer container,
                                      ITranslationManagerService translationManagerService) : base(container) {
            this.translationManagerService = translationManagerService;
        }

        #endregion

        /// <inheritdoc />
        public virtual void PopulateComponentLanguage() {
            // Only these two keys are requested, so the success callback can index the
            // translations for exactly these entries.
            IReadOnlyCollection<string> resKeys = new[] {
                WizardEngineText.Cancel,
                DialogText.ActualParameters
            };

            // The success callback sets the form title and the Cancel button text; any failure
            // only shows the language error box and leaves the current text in place.
            this.translationManagerService.GetTranslationsWithResourceInString(
                resKeys,
                this.translationManagerService.CurrentLanguage,
                (translations) => {
                    this.Text = translations[DialogText.ActualParameters];
                    this.btnCancel.Text = translations[WizardEngineText.Cancel];
                },
                (exception) => this.translationManagerService.ShowLanguageErrorMessageBox());
        }

        #region Event raisers

        /// <inheritdoc />
        public event EventHandler ReInitializeParameters;
        /// <inheritdoc />
        public event EventHandler OnClosing;
        /// <inheritdoc />
        public event EventHandler<RequestSetValueEventArgs> OnRequestSetValue;

        /// <summary>Actual parameters synchronizer cancellation source.</summary>
        protected CancellationTokenSource actualParametersSynchronizerCancellationSource;

        #endregion

        #region Form overrides

#pragma warning disable 1591
        /// <summary>
        /// Hidden from the designer and property grid and not serialized, so no fixed title is
        /// written into designer code and the translated title set at runtime is the one shown.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string Text {
            get { return base.Text; }
            set { base.Text = value; }
        }
#pragma warning restore 1591

        #endregion

        #region IWizardView

        /// <inheritdoc />
        public IModalResult DialogResultOld { get; set; }

        /// <inheritdoc />
        public System.Windows.Forms.DialogResult DialogResult { get; set; }

        /// <inheritdoc />
        public void Close(IModalResult resultMessage, bool accepted) { }

        #endregion
    
        #region IActualParametersDialogView

        /// <inheritdoc />
        public bool ShouldContinue { get; set; }

        /// <inheritdoc />
        public void StartLoop() {}

        /// <inheritdoc />
        public void StopLoop() {}

        /// <inheritdoc />
        public void StopPolling() {}

        /// <inheritdoc />
        public void ContinueWithLock() {}

        /// <inheritdoc />
        public void ShowDialog() {
            // Passing null selects the Form overload that takes an owner window, so this
            // parameterless interface method does not call itself.
            this.ShowDialog(null);
        }

        #endregion
    }

    /// <inheritdoc cref="IActualParametersDialogView"/>
    public partial class ActualParametersDialog {
        #region Event handlers

        /// <inheritdoc />
        public void UpdateParameterItem(object sender, ReadWriteEventArgs e) {
            // Skips events that arrive while the form is being torn down, before any background
            // work is queued.
            if (this.Disposing) {
                return;
            }

            Task.Factory.StartNew(() => {
                // Checked again inside the task because the form may have been disposed between
                // queuing and running.
                if (!this.IsDisposed) {
                    // An item matches only when both its address and its raw address agree with
                    // the event.
                    BaseParameterItem parameterItem =
                        this.BaseParameterItems.FirstOrDefault(
                            i => i.Address == e.OpcAddress.DriveAddress.BoardIdentyfier &&
                                 i.RawAddress == e.Address);
                    // Events for addresses not in the listed items are handed to
                    // SafelySetAdditionalParameterValue instead of being dropped.
                    if (parameterItem == null) {
                        this.SafelySetAdditionalParameterValue(e);
                        return;
                    }

                    this.actualParametersDialogView.SetDriveValue(parameterItem, e.Value);
                    // The value is set from the background task, and only the repaint is
                    // marshalled to the GUI thread.
                    this.InvokeOnGui(() => this.Refresh());
                }
            });
        }

        #endregion
    }

    /// <inheritdoc />
    /// <inheritdoc cref="IActualParametersDialogView"/>
    public partial class ActualParametersDialog {
        #region IActualParametersDialogView

        /// <inheritdoc cref="IActualParametersDialogView.GetAllChannelInfo" />
        public void GetAllChannelInfo(List<IChannelInfo> channels) {
            // Cancelling the previous source releases any older call still spinning below and
            // signals the token already passed to UpdateOfflineItemsValues, so the newest request
            // wins.
            this.actualParametersSynchronizerCancellationSource?.Cancel();
            this.actualParametersSynchronizerCancellationSource = new CancellationTokenSource();

            CancellationToken cancellationToken = this.actualParametersSynchronizerCancellationSource.Token;

            Task.Factory.StartNew(() => {
                                      // The flag is checked and set without synchronization, so
                                      // two tasks started close together can both pass this check;
                                      // a call arriving while a reload is underway waits for it
                                      // to end, unless a newer request cancels this one first.
                                      SpinWait.SpinUntil(() => !this.IsReloadingParameters ||
                                                               cancellationToken.IsCancellationRequested);
                                      // Reached with the flag still set only when the wait ended
                                      // through cancellation, so a superseded request gives up
                                      // instead of starting a second reload.
                                      if (this.IsReloadingParameters) {
                                          return;
                                      }

                                      try {
                                          // Set inside the try so the finally clears it on every
                                          // exit, including the early returns for no connection,
                                          // no device or a reload already running in the service.
                                          this.IsReloadingParameters = true;

                                          // Without a connected device, no current device, or
                                          // while the service is itself reloading, nothing is
                                          // updated, although the flag is still set and cleared.
                                          if (!this.deviceConnectivityService.IsConnectedToDevice) {
                                              return;
                                          }

                                          if (this.currentDevice == null) {
                                              return;
                                          }

                                          if (this.deviceConnectivityService.IsReloadingParameters) {
                                              return;
                                          }

                                          // The per-channel updates touch the view's controls, so
                                          // they run on the GUI thread under a wait cursor.
                                          this.InvokeOnGui(() => {
                                                               try {
                                                                   Cursor.Current = Cursors.WaitCursor;

                                                                   // Each channel gets its own call with a fresh copy
                                                                   // of the items. For example, three channels give
                                                                   // three calls, while an empty list only sets and
                                                                   // resets the cursor.
                                                                   foreach (IChannelInfo channelInfo in channels) {
                                                                       this.actualParametersDialogView
                                                                           .UpdateOfflineItemsValues(this.BaseParameterItems.ToList(),
                                                                                                     channelInfo, cancellationToken);
                                                                   }
                                                               }
                                                               finally {
                                                                   // Restored in finally so an exception from
                                                                   // UpdateOfflineItemsValues does not leave the wait
                                                                   // cursor showing.
                                                                   Cursor.Current = Cursors.Default;
                                                               }
                                                           });
                                      }
                                      finally {
                                          this.IsReloadingParameters = false;
                                      }
                                  });
        }

        /// <inheritdoc />
        public void AddNewParameterItem(
            BaseParameterItem item,
            string type,
            TreeNode<TreeNodeGroup> addedInNode,
            int position,
            FormattedValue value)
        {
            if (this.Disposing) {
                return;
            }

            // An item is shown only if a configuration has a name equal to its raw address text.
            // For example, raw address 42 needs a configuration named "42".
            ConfigurationItem configuration = this.actualParametersDialogView.AvailableConfigurations
                .FirstOrDefault(x => x.Name == item.RawAddress.ToString());

            // Items without a matching configuration are silently ignored.
            if (configuration == null) {
                return;
            }

            this.actualParametersDialogView.DisplayNewAddedParameterItem(item, type);
            this.InvokeOnGui(() => this.Refresh());
        }

        #endregion
    }

    /// <inheritdoc />
    /// <inheritdoc cref="ActualParametersDialog"/>
    public partial class ActualParametersDialog {
        /// <inheritdoc />
        public bool OnClosingIsEnabled {
            get => this.onClosingIsEnabled;
            set => this.onClosingIsEnabled = value;
        }

        /// <inheritdoc />
        public void OnReadDataParameterUpdate(string sessionId, ReadWriteEventArgs e)
            => this.UpdateParameterItem(null, e);

        /// <inheritdoc />
        public void OnWriteDataParameterUpdate(string sessionId, ReadWriteEventArgs e) {
            // Write echoes are dropped while GetAllChannelInfo is reloading, so they cannot
            // overwrite values being refreshed.
            if (this.IsReloadingParameters) {
                return;
            }

            BaseParameterItem parameterItem =
                this.BaseParameterItems.FirstOrDefault(
                    item => {
                        // The board identifier is parsed for every item on every event, so lookup
                        // cost grows with the number of listed items.
                        OpcBoardIdentyfier boardIdentyfier = OpcBoardIdentyfier.Parse(item.Address.BoardIdentyfier);

                        // The OPC address is rebuilt from the item in the event's form. For
                        // example, relative address 12 becomes the "x12" address string, with the
                        // channel and node taken from the parsed board identifier.
                        OpcAddress opcAddress =
                            new OpcAddress(boardIdentyfier.ToString(),
                                           $"x{item.Address.RelativeAddress}",
                                           boardIdentyfier.ChannelNumber,
                                           boardIdentyfier.NodeNumber);

                        // Either address form of the item may match the event address, but the
                        // rebuilt OPC address must also be equal.
                        return (e.Address == item.RawAddress || e.Address == item.Address) &&
                               e.OpcAddress.Equals(opcAddress);
                    });

            if (parameterItem == null) {
                return;
            }

            this.InvokeOnGui(() => {
                                 // Checked again on the GUI thread because a reload may have
                                 // started after the first check and before this callback ran.
                                 if (this.IsReloadingParameters) {
                                     return;
                                 }

                                 this.actualParametersDialogView.SetDriveValue(parameterItem, e.Value);
                                 // Only the hosting panel is repainted here, not the whole form as
                                 // in UpdateParameterItem.
                                 this.panel1.Refresh();
                             });
        }
    }
}
