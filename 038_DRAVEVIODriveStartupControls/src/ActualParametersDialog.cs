/*
 * Shows drive parameters in a read-only grid bound to a binding list of parameter items, and keeps
 * that list current by reacting to drive, wizard step, value-written and language events. The
 * constructor wires its services, builds the controls, creates the item list and hands it to the
 * read-write view. It then obtains the filter, starts the first reload and subscribes to events.
 * RefreshData and ReloadData both send their work through one ActionScheduler, whose callbacks
 * receive a cancellation token. ReloadData builds the new item list in that work and refills the
 * shared list on the GUI thread. ParameterItems exposes a read-only wrapper over that same list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.DataStructures;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Extensions;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using global::Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Utils.Scheduling;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using ToolStripMenuItem = DRAVEVIO.DriveStartup.Forms.ToolStripMenuItem;
using IEventAggregator = Microsoft.Practices.Prism.PubSubEvents.IEventAggregator;
using ReadWriteEventArgs = DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events.ReadWriteEventArgs;

namespace DRAVEVIO.DriveStartup.Controls
{
    public partial class ActualParametersDialog : ScalableForm, IWizardView, IActualParametersDialogView, IComponentTextInitialization
    {
        /// <summary>
        /// Logger manager passed to the constructor; it is protected, so derived forms can reach
        /// it.
        /// </summary>
        protected readonly IDSLoggerManager m_loggerManager;

        private readonly ApplicationLanguageChangedEvent _applicationLanguageChangedEvent;
        private readonly DisplayFormatChooserDialog _displayFormatChooserDialog;
        private readonly IDriveConnectivityService _driveConnector;
        private readonly IEventAggregator _eventAggregator;
        private readonly ActualParametersFilter _filter;
        private readonly INavigationService _navigationService;
        private readonly IParameterItemUpdater _parameterItemUpdater;
        private readonly IParametersProvider _parametersProvider;
        private readonly IParametersSelector _parametersSelector;
        private readonly Dictionary<ParameterAddress, BaseParameterItem> _parameterItemDictionary;
        /// <summary>
        /// The one list behind both the grid's data source and ParameterItems; ReloadData refills
        /// it in place instead of replacing it.
        /// </summary>
        private readonly ConcurrentBindingList<BaseParameterItem> _parameterItems;
        private readonly ReadOnlyCollection<BaseParameterItem> _readOnlyParameterItems;
        /// <summary>
        /// The tokens and disposables from here to the reload-finished field hold the constructor's
        /// subscriptions, kept so they can be released.
        /// </summary>
        private SubscriptionToken _applicationLanguageChangedSubscriptionToken;
        private IDisposable _channelStatusChangedDisposable;
        private IConfiguration _configuration;
        private IWizardStep _currentStep;
        /// <summary>
        /// Set to false in the constructor; RefreshData and ReloadData return without queuing work
        /// while it is true.
        /// </summary>
        private bool _disposing;
        private bool _isTogglingSelection;
        private IActualParametersListener _listener;
        private SubscriptionToken _sourceParametersResetSubscriptionToken;
        private SubscriptionToken _dongleIdSetSubscriptionToken;
        private SubscriptionToken _stepAppliedSubscriptionToken;
        private SubscriptionToken _stepDisplayedSubscriptionToken;
        private SubscriptionToken _parameterWrittenSubscriptionToken;
        private IDisposable _reloadParametersFinishedSubscriptionToken;
        private IDisposable _reloadSubscriptionRequestInactiveDisposable;
        /// <summary>
        /// Shared by RefreshData and ReloadData, so value refreshes and full reloads both go
        /// through the same scheduler.
        /// </summary>
        private ActionScheduler _refreshDataScheduler;

        private IContainer components;
        /// <summary>
        /// Built read-only, with no user-added or deleted rows and no row headers; it fills the
        /// form and uses contextMenuStripParameters as its context menu.
        /// </summary>
        private DRAVEVIO.DriveStartup.Forms.DataGridView dataGridViewParameters;
        private DRAVEVIO.DriveStartup.Forms.ContextMenuStrip contextMenuStripParameters;
        private ToolStripMenuItem createInputReferenceToolStripMenuItem;
        private ToolStripMenuItem groupByCategoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem changedValuesToolStripMenuItem;
        private ToolStripMenuItem showBitmappedBitNamesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem readonlyToolStripMenuItem;
        private DRAVEVIO.DriveStartup.Forms.ToolStrip toolStripParameters;
        private DRAVEVIO.DriveStartup.Forms.ToolStripButton toolStripButtonCreateInputReference;
        private DRAVEVIO.DriveStartup.Forms.ToolStripButton toolStripButtonGroupByCategory;
        private DRAVEVIO.DriveStartup.Forms.ToolStripSeparator toolStripSeparator3;
        private DRAVEVIO.DriveStartup.Forms.ToolStripButton toolStripButtonChangedValues;
        private DRAVEVIO.DriveStartup.Forms.ToolStripButton toolStripButtonShowBitmappedBitNames;
        private DRAVEVIO.DriveStartup.Forms.ToolStripSeparator toolStripSeparator4;
        private DRAVEVIO.DriveStartup.Forms.ToolStripButton toolStripButtonReadonly;
        private DRAVEVIO.DriveStartup.Forms.ToolStripDropDownButton toolStripDropDownButtonAccess;
        private ToolStripMenuItem setDisplayFormatToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private DRAVEVIO.DriveStartup.Forms.ToolStripButton toolStripButtonOpenInDriveComposer;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem favoriteParametersToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButtonAllParameters;
        private ToolStripMenuItem editToolStripMenuItem;
        // The menu item and button pairs that the add, select, deselect and unpin handlers of the
        // pieces disable while they run, and the remove item that the context menu's opening enables.
        private System.Windows.Forms.ToolStripItem addParametersToolStripMenuItem, addParametersToolStripButton, removeToolStripMenuItem, unpinToolStripMenuItem, unpinToolStripButton,
            pinToolStripMenuItem, pinToolStripButton, unpinSelectedToolStripMenuItem, unpinSelectedToolStripButton, unpinAllToolStripMenuItem, unpinAllToolStripButton;

        /// <summary>
        /// The order of steps matters. The scheduler is created before ReloadData can use it, and
        /// the controls before InitializeReadWriteView and the CellFormatting hookup. The first
        /// reload is started before any event subscription is made.
        /// </summary>
        public ActualParametersDialog(IDriveConnectivityService driveConnector,
            INavigationService navigationService,
            IParametersProvider parametersProvider,
            IParametersSelector parametersSelector,
            IEventAggregator eventAggregator,
            ApplicationLanguageChangedEvent applicationLanguageChangedEvent,
            IParameterItemUpdater parameterItemUpdater,
            IActualParametersListener listener,
            IDSLoggerManager loggerManager)
        {
            _refreshDataScheduler = new ActionScheduler();

            m_loggerManager = loggerManager;

            // Creates every control field; anything that touches the grid, menu or toolbar must
            // come after this call.
            InitializeComponent();

            _listener = listener;
            // UpdateValueCallback runs every time the listener raises Changed, starting from this
            // point in construction.
            _listener.Changed += UpdateValueCallback;
            _parameterItemUpdater = parameterItemUpdater;
            _applicationLanguageChangedEvent = applicationLanguageChangedEvent;

            // The item list is created before InitializeReadWriteView, which receives it as the
            // grid's data source.
            _parameterItems = new ConcurrentBindingList<BaseParameterItem>();
            _parameterItemDictionary = new Dictionary<ParameterAddress, BaseParameterItem>();
            // A ReadOnlyCollection wraps the list rather than copying it, so later Clear and
            // AddRange calls on _parameterItems show through ParameterItems at once.
            _readOnlyParameterItems = new ReadOnlyCollection<BaseParameterItem>(_parameterItems);

            InitializeReadWriteView();

            _driveConnector = driveConnector;
            _navigationService = navigationService;
            _parametersProvider = parametersProvider;
            _parametersSelector = parametersSelector;
            _eventAggregator = eventAggregator;

            _disposing = false;

            // A snapshot of the navigation service's step at construction time.
            _currentStep = _navigationService.CurrentStep;

            _driveConnector.Disconnecting += OnDriveDisconnecting;
            _navigationService.StepChanged += NavigationService_SelectedItemChanged;

            // The filter is set here, before the first ReloadData call below.
            _filter = GetParameters();

            _displayFormatChooserDialog = new DisplayFormatChooserDialog();

            // Starts the initial load through the scheduler. Events raised before the
            // subscriptions below are made do not reach this form.
            ReloadData();

            //Register for events
            _sourceParametersResetSubscriptionToken = _eventAggregator.GetEvent<DeviceDisconnectedEvent>().Subscribe(
                OnConnectionStatusChanged, ThreadOption.UIThread);

            // Each StepAppliedEvent calls CurrentStepChanged on the UI thread.
            _stepAppliedSubscriptionToken = _eventAggregator.GetEvent<StepAppliedEvent>().Subscribe(
                CurrentStepChanged, ThreadOption.UIThread);

            // Unlike the other subscriptions, this handler runs on a background thread.
            // WizardStateManager_CurrentStepChanged must not touch controls directly without marshalling to the UI
            // thread.
            _stepDisplayedSubscriptionToken = _eventAggregator.GetEvent<StepDisplayedEvent>().Subscribe(
                WizardStateManager_CurrentStepChanged, ThreadOption.BackgroundThread);

            // Each ValueWrittenEvent calls Read on the UI thread.
            _parameterWrittenSubscriptionToken = _eventAggregator.GetEvent<ValueWrittenEvent>().Subscribe(
                Read, ThreadOption.UIThread);

            _dongleIdSetSubscriptionToken = _eventAggregator.GetEvent<DongleIdSetEvent>().Subscribe(
                DongleServices_DongleIdSet, ThreadOption.UIThread);

            // There is no ObserveOn here, so OnReloadRequested runs on whatever thread the
            // observable emits on. The call is skipped in design mode.
            _reloadSubscriptionRequestInactiveDisposable = _driveConnector.ReloadSubscriptionRequestObservable.Subscribe(
                sender =>
                {
                    if (!DesignMode)
                    {
                        OnReloadRequested(sender);
                    }
                });

            // SynchronizationContext.Current is captured once, here. ReloadData therefore runs on
            // the context that was current when the form was constructed.
            _reloadParametersFinishedSubscriptionToken = _driveConnector.ReloadParametersFinishedObservable
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(sender => ReloadData());

            // The true argument makes Prism keep a strong reference to the handler, unlike the
            // weak default used by the other subscriptions. This subscription keeps the form
            // reachable until its token is unsubscribed.
            _applicationLanguageChangedSubscriptionToken = _applicationLanguageChangedEvent
                .Subscribe(
                    ApplicationLanguageChangedHandler, ThreadOption.UIThread, true);

            // Channel status changes are collected until two seconds pass with no new change, then
            // handed over as one batch, so a burst of status changes runs OnChannelStatusChanged
            // once rather than once per change.
            _channelStatusChangedDisposable = _driveConnector.ChannelStatusChangedObservable
                .BufferUntilInactive(TimeSpan.FromSeconds(2))
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(OnChannelStatusChanged);

            // Hooked last, after the grid exists and has been set up by InitializeReadWriteView.
            dataGridViewParameters.CellFormatting += ParametersGrid_CellFormatting;
        }

        public virtual event EventHandler<ReadWriteEventArgs> SelectedParameterChanged;

        /// <summary>
        /// Returns the form itself, so code that holds only the view interfaces can host or show it
        /// directly.
        /// </summary>
        public virtual Control Control
        {
            get
            {
                return this;
            }
        }

        public virtual ReadOnlyCollection<BaseParameterItem> ParameterItems
        {
            get
            {
                return _readOnlyParameterItems;
            }
        }

        /// <summary>
        /// Returns at once in the designer. Otherwise it assigns fixed texts to the form, each menu
        /// item and toolbar button, and then asks the display format dialog and the Access
        /// drop-down to set their own texts.
        /// </summary>
        public virtual void InitializeComponentText()
        {
            if (DesignMode)
            {
                return;
            }

            Text = "Parameters";

            // Menu items and their matching toolbar buttons get identical texts, so both entries
            // of each pair read alike.
            changedValuesToolStripMenuItem.Text = "Changed values";
            toolStripButtonChangedValues.Text = "Changed values";
            showBitmappedBitNamesToolStripMenuItem.Text = "Show Bitmapped Bit Names";
            toolStripButtonShowBitmappedBitNames.Text = "Show Bitmapped Bit Names";
            createInputReferenceToolStripMenuItem.Text = "Create Input Reference";
            toolStripButtonCreateInputReference.Text = "Create Input Reference";
            groupByCategoryToolStripMenuItem.Text = "Group by Category";
            toolStripButtonGroupByCategory.Text = "Group by Category";
            readonlyToolStripMenuItem.Text = "Readonly";
            toolStripButtonReadonly.Text = "Readonly";
            editToolStripMenuItem.Text = "Edit";
            setDisplayFormatToolStripMenuItem.Text = "Set Display Format";
            favoriteParametersToolStripMenuItem.Text = "Favorite Parameters";
            toolStripButtonAllParameters.Text = "All Parameters";
            // Only the All Parameters button also gets a tooltip text.
            toolStripButtonAllParameters.ToolTipText = "All Parameters";
            addParametersToolStripMenuItem.Text = "Add parameters";
            addParametersToolStripButton.Text = "Add parameters";
            pinToolStripMenuItem.Text = "Pin";
            pinToolStripButton.Text = "Pin";
            unpinToolStripMenuItem.Text = "Unpin";
            unpinToolStripButton.Text = "Unpin";
            unpinSelectedToolStripMenuItem.Text = "Unpin selected";
            unpinSelectedToolStripButton.Text = "Unpin selected";
            unpinAllToolStripMenuItem.Text = "Unpin all";
            unpinAllToolStripButton.Text = "Unpin all";
            // Remove exists only as a menu item; Access and Open in Drive Composer, below, exist
            // only as toolbar buttons.
            removeToolStripMenuItem.Text = "Remove";
            toolStripDropDownButtonAccess.Text = "Access";
            toolStripButtonOpenInDriveComposer.Text = "Open in Drive Composer";

            // Guards the case where this runs before the constructor has created the dialog.
            if (_displayFormatChooserDialog != null)
            {
                _displayFormatChooserDialog.InitializeComponentText();
            }

            // Skipped if the Access button is null or its DropDown does not implement
            // IComponentTextInitialization.
            if (toolStripDropDownButtonAccess?.DropDown is IComponentTextInitialization componentTextInitialiazation)
            {
                componentTextInitialiazation.InitializeComponentText();
            }
        }

        /// <summary>
        /// Refreshes the values of the loaded items without rebuilding the list. The work runs
        /// through the scheduler and is skipped when nothing has been loaded yet.
        /// </summary>
        public virtual void RefreshData()
        {
            if (_disposing)
            {
                return;
            }

            // The Count check runs inside the scheduled work, so it sees the list as it is when
            // the work runs, not when RefreshData was called.
            _refreshDataScheduler.Invoke(cancellationToken =>
            {
                if (_parameterItems.Count == 0)
                {
                    //no data is loaded so far
                    return;
                }

                // The scheduler's token is passed on, so the value update can be cancelled through
                // it.
                UpdateOfflineItemsValues(cancellationToken);
            });
        }

        /// <summary>
        /// Starts a full reload of the parameter list (step and pinned parameters, as filtered). Pass true to also
        /// refresh parameter names, for example after a language change. It does nothing once
        /// disposing has started.
        /// </summary>
        public virtual void ReloadData(bool updateParametersName = false)
        {
            if (_disposing)
            {
                return;
            }

            // The updateParametersName flag and the scheduler's token are both handed to
            // GetParametersList.
            _refreshDataScheduler.Invoke(cancellationToken =>
            {
                // The list is built off the UI thread and swapped in on it.
                var items = GetParametersList(updateParametersName, cancellationToken);
                this.InvokeOnGui(() =>
                {
                    // The list is emptied and refilled in place, so the grid binding and the
                    // ParameterItems wrapper keep pointing at the same object. For example, with
                    // 40 items loaded and 35 returned, the list goes from 40 to 0 to 35 items.
                    _parameterItems.Clear();
                    _parameterItems.AddRange(items);
                    // Called after AddRange so bound controls refresh from the complete new
                    // contents.
                    _parameterItems.ResetBindings();
                });
            });
        }
            /// <summary>
        /// Builds the grid, its context menu and the toolstrip from the fields declared above; no
        /// designer file of this version stands in the tree.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            dataGridViewParameters = new DRAVEVIO.DriveStartup.Forms.DataGridView();
            contextMenuStripParameters = new DRAVEVIO.DriveStartup.Forms.ContextMenuStrip();
            createInputReferenceToolStripMenuItem = new ToolStripMenuItem();
            groupByCategoryToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            changedValuesToolStripMenuItem = new ToolStripMenuItem();
            showBitmappedBitNamesToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            readonlyToolStripMenuItem = new ToolStripMenuItem();
            setDisplayFormatToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            favoriteParametersToolStripMenuItem = new ToolStripMenuItem();
            editToolStripMenuItem = new ToolStripMenuItem();
            toolStripParameters = new DRAVEVIO.DriveStartup.Forms.ToolStrip();
            toolStripButtonCreateInputReference = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            toolStripButtonGroupByCategory = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            toolStripSeparator3 = new DRAVEVIO.DriveStartup.Forms.ToolStripSeparator();
            toolStripButtonChangedValues = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            toolStripButtonShowBitmappedBitNames = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            toolStripSeparator4 = new DRAVEVIO.DriveStartup.Forms.ToolStripSeparator();
            toolStripButtonReadonly = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            toolStripDropDownButtonAccess = new DRAVEVIO.DriveStartup.Forms.ToolStripDropDownButton();
            toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButtonOpenInDriveComposer = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButtonAllParameters = new System.Windows.Forms.ToolStripButton();
            addParametersToolStripMenuItem = new ToolStripMenuItem();
            addParametersToolStripButton = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            pinToolStripMenuItem = new ToolStripMenuItem();
            pinToolStripButton = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            unpinToolStripMenuItem = new ToolStripMenuItem();
            unpinToolStripButton = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            unpinSelectedToolStripMenuItem = new ToolStripMenuItem();
            unpinSelectedToolStripButton = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            unpinAllToolStripMenuItem = new ToolStripMenuItem();
            unpinAllToolStripButton = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            removeToolStripMenuItem = new ToolStripMenuItem();

            contextMenuStripParameters.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                createInputReferenceToolStripMenuItem, groupByCategoryToolStripMenuItem, toolStripSeparator1,
                changedValuesToolStripMenuItem, showBitmappedBitNamesToolStripMenuItem, toolStripSeparator2,
                readonlyToolStripMenuItem, editToolStripMenuItem, setDisplayFormatToolStripMenuItem, toolStripSeparator5,
                favoriteParametersToolStripMenuItem, addParametersToolStripMenuItem, pinToolStripMenuItem, unpinToolStripMenuItem, unpinSelectedToolStripMenuItem, unpinAllToolStripMenuItem, removeToolStripMenuItem });
            toolStripParameters.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                toolStripButtonCreateInputReference, toolStripButtonGroupByCategory, toolStripSeparator3,
                toolStripButtonChangedValues, toolStripButtonShowBitmappedBitNames, toolStripSeparator4,
                toolStripButtonReadonly, toolStripDropDownButtonAccess, toolStripSeparator6,
                toolStripButtonOpenInDriveComposer, toolStripSeparator7, toolStripButtonAllParameters,
                addParametersToolStripButton, pinToolStripButton, unpinToolStripButton, unpinSelectedToolStripButton, unpinAllToolStripButton });
            contextMenuStripParameters.Opening += OnDeleteSelectedParameters;
            setDisplayFormatToolStripMenuItem.Click += OnDisplayFormatClick;
            removeToolStripMenuItem.Click += _removeToolStripMenuItem_Click;
            addParametersToolStripMenuItem.Click += OnActualParameterClick;
            addParametersToolStripButton.Click += OnActualParameterClick;
            pinToolStripMenuItem.Click += select_Click;
            pinToolStripButton.Click += select_Click;
            unpinToolStripMenuItem.Click += deselect_Click;
            unpinToolStripButton.Click += deselect_Click;
            unpinSelectedToolStripMenuItem.Click += unpinSelectedItems_Click;
            unpinSelectedToolStripButton.Click += unpinSelectedItems_Click;
            unpinAllToolStripMenuItem.Click += UnpinAllActualParameters_Click;
            unpinAllToolStripButton.Click += UnpinAllActualParameters_Click;
            dataGridViewParameters.AllowUserToAddRows = false;
            dataGridViewParameters.AllowUserToDeleteRows = false;
            dataGridViewParameters.ReadOnly = true;
            dataGridViewParameters.RowHeadersVisible = false;
            dataGridViewParameters.ContextMenuStrip = contextMenuStripParameters;
            dataGridViewParameters.Dock = DockStyle.Fill;
            Controls.Add(dataGridViewParameters);
            Controls.Add(toolStripParameters);
            Name = "ActualParametersDialog";
        }
    }
}
