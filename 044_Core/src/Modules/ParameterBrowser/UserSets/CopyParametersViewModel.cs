/*
 * Drives a dialog for copying parameters between the live active values and numbered user sets.
 * Initialize builds one list with a synthetic active-value row first, then one row per user-set
 * identifier, and picks a default source and target. Sources and Targets are filtered views
 * rebuilt on every read from that list, the current source and the master-drive offline flag.
 * Changing the source re-picks the target when the two collide. OK and Cancel both close the
 * window through the window service and raise DialogResultReceived with the current selection; the
 * only difference is the result flag passed to Close.
 */
namespace Core.Modules.ParameterBrowser.UserSets
{
    #region Using Directives

    using System;
    using Core.Lib.Interface;
    using Core.Lib.ViewModel;
    using Microsoft.Practices.Prism.Commands;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Core.UserControls.WindowServices;

    #endregion

    public class CopyParametersViewModel : BaseViewModel, ICopyParametersViewModel
    {
        #region    ---    V A R I A B L E S    ---

        /// <summary>
        /// Despite the name, holds already-translated text: the label of the active-value row,
        /// looked up once in the constructor.
        /// </summary>
        private readonly string actualParameterValueKey;
        /// <summary>
        /// Localization key that Initialize translates and prefixes to every user-set row label.
        /// </summary>
        private readonly string baseCopyKey;

        /// <summary>
        /// Row standing for the live values; it is recreated by each Initialize call and compared
        /// by reference to classify the source and target modes.
        /// </summary>
        private UserSetRowViewModel activeValue;

        private ILocalizationProvider localizationProvider;

        private UserSetRowViewModel selectedSource;

        private UserSetRowViewModel selectedTarget;

        private IWindowService windowService;

        /// <summary>
        /// Backing delegate for DialogResultReceived, updated by the lock-free accessors below.
        /// </summary>
        private EventHandler<CopyParametersEventArgs> dialogResultReceived;

        private List<UserSetRowViewModel> allSourceTargetList;

        private readonly DelegateCommand<IDisplayable> cancelCommand;

        private bool isMasterDriveOffline;

        private readonly DelegateCommand<IDisplayable> okCommand;

        #endregion

        #region    ---    E V E N T S    ---

        #region Public Events

        public event EventHandler<CopyParametersEventArgs> DialogResultReceived
        {
            // Compare-and-swap loop: builds the combined delegate from a snapshot and stores it
            // only if the field still holds that snapshot, retrying otherwise so concurrent
            // subscriptions are not lost.
            add
            {
                EventHandler<CopyParametersEventArgs> eventHandler;
                EventHandler<CopyParametersEventArgs> handler = this.dialogResultReceived;
                do
                {
                    eventHandler = handler;
                    EventHandler<CopyParametersEventArgs> value2 = (EventHandler<CopyParametersEventArgs>)Delegate.Combine(eventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref dialogResultReceived, value2, eventHandler);
                    
                } while (handler != eventHandler);
            }

            // Same retry pattern as add, using Delegate.Remove.
            remove
            {
                EventHandler<CopyParametersEventArgs> eventHandler;
                EventHandler<CopyParametersEventArgs> handler = this.dialogResultReceived;
                do
                {
                    eventHandler = handler;
                    EventHandler<CopyParametersEventArgs> value2 = (EventHandler<CopyParametersEventArgs>)Delegate.Remove(eventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref dialogResultReceived, value2, eventHandler);
                    
                } while (handler != eventHandler);
            }
        }

        #endregion

        #endregion

        #region    ---   P R O P E R T I E S   ---

        #region Public Properties

        /// <summary>
        /// Holds the active-value row at index 0, followed by the user-set rows in the order given
        /// to Initialize.
        /// </summary>
        public List<UserSetRowViewModel> AllSourceTargetList
        {
            get => allSourceTargetList;
            private set => allSourceTargetList = value;
        }

        public DelegateCommand<IDisplayable> CancelCommand => this.cancelCommand;

        /// <summary>
        /// Raises no change notification; Sources and Targets read the flag on each get.
        /// </summary>
        public bool IsMasterDriveOffline
        {
            get => this.isMasterDriveOffline;
            set => this.isMasterDriveOffline = value;
        }

        public DelegateCommand<IDisplayable> OkCommand => this.okCommand;

        public UserSetRowViewModel SelectedSource
        {
            get => this.selectedSource;
            set
            {
                // The early return stops repeated notifications and target re-picking when the
                // same row is set again.
                if (this.selectedSource == value)
                {
                    return;
                }
                this.selectedSource = value;
                this.NotifyPropertyChanged(nameof(SelectedSource));

                // If the new source is the current target, the first entry of Targets is taken
                // instead; Targets already excludes the new source. Example: with rows [active,
                // set0, set1] online, a target of set0 and a newly chosen source of set0, Targets
                // is [active, set1] and the target becomes active.
                if (this.selectedSource == this.selectedTarget)
                {
                    this.SelectedTarget = this.Targets.FirstOrDefault();
                    this.NotifyPropertyChanged(nameof(SelectedTarget));
                }

                // Targets depends on the source, so bindings must re-read it.
                this.NotifyPropertyChanged(nameof(Targets));
            }
        }

        public UserSetRowViewModel SelectedTarget
        {
            get => this.selectedTarget;
            set
            {
                if (this.selectedTarget == value)
                {
                    return;
                }
                this.selectedTarget = value;
                this.NotifyPropertyChanged(nameof(SelectedTarget));
            }
        }

        /// <summary>
        /// Classifies by reference identity with the active row, not by Id.
        /// </summary>
        public CopyParametersMode SourceCopyMode
        {
            get
            {
                if (this.SelectedSource == null)
                {
                    return CopyParametersMode.None;
                }
                else if (this.SelectedSource == this.activeValue)
                {
                    return CopyParametersMode.ActiveValue;
                }
                else
                {
                    return CopyParametersMode.UserSet;
                }
            }
        }

        /// <summary>
        /// -1 when no source is selected.
        /// </summary>
        public int SourceId => this.SelectedSource?.Id ?? -1;

        public ObservableCollection<UserSetRowViewModel> Sources
        {
            get
            {
                if (this.AllSourceTargetList != null)
                {
                    // Online, every row is offered. Offline, every row is offered only when there
                    // are more than two rows, that is active plus at least two sets; otherwise
                    // only the active row is offered. Example: offline with [active, set0],
                    // Sources is [active].
                    return new ObservableCollection<UserSetRowViewModel>(this.AllSourceTargetList.Where(a => !this.IsMasterDriveOffline || AllSourceTargetList.Count > 2 || a == this.activeValue));
                }
                return null;
            }
        }

        public CopyParametersMode TargetCopyMode
        {
            get
            {
                if (this.SelectedTarget == null)
                {
                    return CopyParametersMode.None;
                }
                else if (this.SelectedTarget == this.activeValue)
                {
                    return CopyParametersMode.ActiveValue;
                }
                else
                {
                    return CopyParametersMode.UserSet;
                }
            }
        }

        public int TargetId => this.SelectedTarget?.Id ?? -1;

        public ObservableCollection<UserSetRowViewModel> Targets
        {
            get
            {
                if (this.AllSourceTargetList != null)
                {
                    // Excludes the current source; offline, the active row is also excluded.
                    // Example: offline with [active, set0, set1] and source set0, Targets is
                    // [set1].
                    return new ObservableCollection<UserSetRowViewModel>(this.AllSourceTargetList.Where(a => a != this.SelectedSource && (!this.IsMasterDriveOffline || !(a == this.activeValue))));
                }
                return null;
            }
        }

        #endregion

        #endregion

        #region    ---   C O N S T R U C T O R S   ---

        public CopyParametersViewModel(ILocalizationProvider localizationProvider, IWindowService windowService)
        {
            this.localizationProvider = localizationProvider;
            this.windowService = windowService;

            this.cancelCommand = new DelegateCommand<IDisplayable>(this.DoCancel);
            this.okCommand = new DelegateCommand<IDisplayable>(this.DoOk);

            // Translated once here; if the provider is null, the label is null.
            this.actualParameterValueKey = (string)localizationProvider?.GetTranslation("ParameterBrowser_Panel_ActualValue_Text");
            this.baseCopyKey = "ParameterBrowser_UserSets_Copy_BaseCopyParameterName";
        }

        #endregion

        #region    ---   M E T H O D S   ---

        #region Public Methods

        /// <summary>
        /// Rebuilds the whole list on every call, replacing the earlier rows and active row, and
        /// resets the selection.
        /// </summary>
        public void Initialize(List<int> userSetsIdentifiers, bool isMasterDriveOffline)
        {
            try
            {
                this.IsMasterDriveOffline = isMasterDriveOffline;

                this.AllSourceTargetList = new List<UserSetRowViewModel>();

                this.activeValue = new UserSetRowViewModel(-1, this.actualParameterValueKey);

                this.AllSourceTargetList.Add(this.activeValue);

                // A null or empty list leaves only the active row; the finally block still selects
                // defaults.
                if (userSetsIdentifiers == null || userSetsIdentifiers.Count < 1)
                {
                    return;
                }

                string actualParameterValue = this.localizationProvider.GetTranslation(this.baseCopyKey);

                foreach (var userSetId in userSetsIdentifiers)
                {
                    // Labels are one-based: identifiers [0, 1] give the translated prefix followed
                    // by 1 and 2.
                    this.AllSourceTargetList.Add(new UserSetRowViewModel(userSetId, $"{actualParameterValue} {userSetId + 1}"));
                }
                return;
            }
            finally
            {
                // Runs on both returns. The source is set first because Targets depends on it.
                // Example: offline with only the active row, the source is active and Targets is
                // empty, so the target is null and TargetCopyMode is None.
                this.SelectedSource = this.Sources.FirstOrDefault();
                this.SelectedTarget = this.Targets.FirstOrDefault();
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Does nothing and does not call the base Dispose(bool).
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Closes with a false result, then raises the same payload as OK, built from the current
        /// selection.
        /// </summary>
        private void DoCancel(IDisplayable displayable)
        {
            this.windowService.Close(displayable, false);
            if (this.dialogResultReceived != null)
            {
                this.dialogResultReceived(this, new CopyParametersEventArgs(this.SourceCopyMode, this.SourceId, this.TargetCopyMode, this.TargetId));
            }
        }

        private void DoOk(IDisplayable displayable)
        {
            // Closes with a true result before notifying subscribers.
            this.windowService.Close(displayable, true);
            if (this.dialogResultReceived != null)
            {
                this.dialogResultReceived(this, new CopyParametersEventArgs(this.SourceCopyMode, this.SourceId, this.TargetCopyMode, this.TargetId));
            }
        }

        #endregion
        #endregion
    }
}
