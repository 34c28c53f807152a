using Core.Events;
using Core.Lib;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.Grid;
using Core.Modules.ParameterBrowser.UserSets;
using Core.Properties;
using Core.UserControls;
using Core.Utils;
using Microsoft.Practices.Prism.Commands;
using Unity;
using PdfControlLibrary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Core.Modules.ParameterBrowser.Views
{
    /// <summary>
    /// Interaction logic for ParameterBrowserView_V2.xaml
    /// </summary>
    public partial class ParameterBrowserView_V2 : ViewControl, IParameterBrowserView, IViewWithClosing, IView, INotifyPropertyChanged
    {
        //Dependency Properties
        #region Dependency properties
        
        public static readonly DependencyProperty CanEnableUpdatingProperty;
        /// <summary>
        /// These fields are static readonly, so they can only be assigned in a static initializer
        /// or the static constructor. They are shared by every instance of the view, and each
        /// instance keeps its own values through them.
        /// </summary>
        public static readonly DependencyProperty IsPrintEnabledProperty;
        public static readonly DependencyProperty IsExportEnabledProperty;
        public static readonly DependencyProperty IsCopyEnabledProperty;
        public static readonly DependencyProperty IsCopyWindowEnabledProperty;
        public static readonly DependencyProperty IsTransferToDriveEnabledProperty;
        public static readonly DependencyProperty IsSaveParameterEnabledProperty;
        public static readonly DependencyProperty IsDownloadSetEnabledProperty;
        public static readonly DependencyProperty DownloadSetVisibilityProperty;
        public static readonly DependencyProperty ChangeDriveVisibilityProperty;
        public static readonly DependencyProperty RestoreButtonVisibilityProperty;
        public static readonly DependencyProperty CanAddParameterProperty;
        public static readonly DependencyProperty CanDeleteParameterProperty;
        public static readonly DependencyProperty CanChangeDriveProperty;
        public static readonly DependencyProperty CustomButtonVisibilityProperty;
        public static readonly DependencyProperty ExpandButtonVisibilityProperty;
        /// <summary>
        /// Tooltip texts are exposed as properties so the markup can bind to them, rather than
        /// being fixed in the markup.
        /// </summary>
        public static readonly DependencyProperty SaveParameterTooltipProperty;
        public static readonly DependencyProperty TransferToDriveTooltipProperty;
        public static readonly DependencyProperty CanChangeDriveItemProperty;
        /// <summary>
        /// Controls whether the offline value column is shown, alongside the other visibility
        /// properties.
        /// </summary>
        public static readonly DependencyProperty IsOfflineValueColumnVisibleProperty;
        public static readonly DependencyProperty IsDownloadToDriveButtonVisibleProperty;
        #endregion

        /// <summary>
        /// Starts out null and stays null until a manager is assigned, so code using it must allow
        /// for null.
        /// </summary>
        protected PdfLaunchManager pdfLaunchManager = null;

        /// <summary>
        /// Column ids are readonly, so they are fixed for the life of this view and set only during
        /// construction.
        /// </summary>
        private readonly int nameColumnID;
        private readonly int valueColumnID;
        private readonly ICustomDisplayFormatTypeConverter customDisplayFormatTypeConverter;
        private readonly IDriveService driveService;
        /// <summary>
        /// Kept as a predicate so the transfer command can ask whether it may run each time WPF
        /// requeries it, rather than caching one answer.
        /// </summary>
        private readonly Predicate<object> CanTransferDriveParameter;
        private readonly ILocalizationProvider loc;
        private readonly ICustomLogger _logger;
        private readonly IParameterColumnCreator parameterColumnCreator;
        private readonly IPdfManual pdfManual;
        /// <summary>
        /// Readonly, so it reflects the state when the view was built. A later load does not change
        /// it.
        /// </summary>
        private readonly bool abdSettingsDataHasLoaded;
        private readonly IUnityContainer _unityContainer;
        /// <summary>
        /// The list reference never changes after construction, but its items can still be added or
        /// removed.
        /// </summary>
        private readonly List<ValueColumn> ParameterColumns;
        private bool isColappsed;
        private string iIntialActiveParameterColumns;
        private List<GridColumnDetails> sortableColumns;
        private DelegateCommand<object> _sortButtonClicked;
        private bool _isPasteEnabled;
        private bool _isPageLoaded;
        /// <summary>
        /// The grid's scroll viewer is held so its position can be read and restored. savedPoint
        /// holds that position.
        /// </summary>
        private ScrollViewer _gridScrollviewer;
        private DelegateCommand<object> _restoreAllCommand;
        private Point savedPoint;
        /// <summary>
        /// Recorded when the instance is created, so two instances of this view can be told apart.
        /// </summary>
        private Guid _instanceIdentifierOnCreate;
        /// <summary>
        /// Each event stores its handlers in a backing field like this one. The field is written
        /// only through the event accessors below.
        /// </summary>
        private EventHandler<ChangeDriveEventArgs> changeDriveTargetHandler;
        private EventHandler<ParameterEventArgs> changeParameterListHandler;
        private EventHandler<ItemsUpdatingEventArgs> continuesItemUpdatingHandler;
        private EventHandler<ParameterEventArgs> copingWindowHandler;
        private EventHandler<EventArgs> copyOfflineValuesToDriveHandler;
        private EventHandler<ParameterEventArgs> copyParameterHandler;
        private EventHandler<ParameterEventArgs> deleteParametersHandler;
        private EventHandler<ParameterFilterEventArgs> expandingCollapsingParametersHandler;
        private EventHandler<ParameterFilterEventArgs> filterStatusChangedHandler;
        private EventHandler<GroupVisibilityEventArgs> groupVisibilityChangingHandler;
        private EventHandler<ParameterEventArgs> parameterEnteredHandler;
        private PropertyChangedEventHandler propertyChangedHandler;
        private EventHandler<EventArgs> viewEventHandler;
        private EventHandler<ParameterEventArgs> parameterEventHandler;
        private string iFunctionDescription;
        private int iInstanceIndex;
        private bool iIsCompactMode;
        /// <summary>
        /// Static, so one value is shared by every instance of the view rather than kept per
        /// instance.
        /// </summary>
        private static bool isInitialized_getter;

        /// <summary>
        /// These internal fields are the named elements of the XAML markup. They stay null until
        /// the markup has been loaded, so do not use them before then.
        /// </summary>
        internal ParameterBrowserView_V2 control;
        internal ResourceDictionary localResourceDictionary;
        internal ToolBar ExpandToolbar;
        internal ToggleButton ExpandButton;
        internal Button AddParameterButton;
        internal Button SaveParametersToFileButton;
        internal Button CopyWindow;
        internal Button ChangeDrive;
        internal Button CopyParametersToDrive;
        internal UserSetMenu userSetMenu;
        internal ComboBox ParameterSearchComboBox;
        internal Button ParameterSearch;
        internal CheckBox FilterCheckbox;
        internal CheckBox FilterNotAtDefault;
        internal CheckBox coloursCheckBox;
        internal ComboBox activeParameterColumns;
        internal CheckBox EnableUpdatingCheckBox;
        internal ComboBox UserSetComboBox;
        internal ColumnDefinition colSort;
        internal StackPanel spSortButtons;
        internal Button btnSortUp;
        internal Button btnSortDown;
        internal ParametersDataGrid headerGrid;
        /// <summary>
        /// The paste menu item. Its enabled state is tracked separately in _isPasteEnabled.
        /// </summary>
        internal MenuItem Paste;

        #region Event inescapables
        /// <summary>
        ///     Event raised when the HomeView need to chagne the drive parameter list
        /// </summary>
        public event EventHandler<ChangeDriveEventArgs> ChangeDriveTarget
        {
            // Every event below repeats this lock-free pattern, so subscribing and unsubscribing
            // need no lock and are safe from any thread. A handler added twice is invoked twice,
            // and one remove takes off only its last occurrence.
            add
            {
                // Read once before the loop. After a failed swap, CompareExchange hands back the
                // current value, which becomes the next attempt's starting point without another
                // read.
                EventHandler<ChangeDriveEventArgs> handler = changeDriveTargetHandler;
                EventHandler<ChangeDriveEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    // Swap in the combined list only if no other thread changed the field since it
                    // was read. Otherwise retry with the newer list, so two subscribers added at
                    // the same moment are both kept. Delegates are immutable, so handler2 + value
                    // builds a new list and leaves the one other threads may be invoking
                    // untouched. Adding to a null field yields just the new handler.
                    handler = Interlocked.CompareExchange(ref changeDriveTargetHandler, handler2 + value, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EventHandler<ChangeDriveEventArgs> handler = changeDriveTargetHandler;
                EventHandler<ChangeDriveEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    // Same compare-and-swap retry as in add, so a concurrent add or remove is not
                    // overwritten. Removing a handler that is not subscribed leaves the list
                    // unchanged. Removing the last one sets the field back to null, so any code
                    // raising the event must check for null first.
                    handler = Interlocked.CompareExchange(ref changeDriveTargetHandler, handler2 - value, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        ///     Event raised to get the Drive Information set. This event set the drive information (FW Etc.) and
        ///     which parameter set to display in the Browser
        /// </summary>

        public event EventHandler<ParameterEventArgs> ChangeParameterList
        {
            add
            {
                EventHandler<ParameterEventArgs> handler = changeParameterListHandler;
                EventHandler<ParameterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref changeParameterListHandler, handler2 + value, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EventHandler<ParameterEventArgs> handler = changeParameterListHandler;
                EventHandler<ParameterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref changeParameterListHandler, handler2 - value, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        ///     Event raised to get continuous updates of values in the browser
        /// </summary>
        public event EventHandler<ItemsUpdatingEventArgs> ContinuesItemUpdating
        {
            add
            {
                EventHandler<ItemsUpdatingEventArgs> handler = continuesItemUpdatingHandler;
                EventHandler<ItemsUpdatingEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref continuesItemUpdatingHandler, handler2 + value, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EventHandler<ItemsUpdatingEventArgs> handler = continuesItemUpdatingHandler;
                EventHandler<ItemsUpdatingEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref continuesItemUpdatingHandler, handler2 - value, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        ///     Event raised to launch a new "Browser" window. Window can used for editing limits or comparing parameter lists
        /// </summary>
        public event EventHandler<ParameterEventArgs> CopingWindow
        {
            add
            {
                EventHandler<ParameterEventArgs> handler = copingWindowHandler;
                EventHandler<ParameterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref copingWindowHandler, handler2 + value, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EventHandler<ParameterEventArgs> handler = copingWindowHandler;
                EventHandler<ParameterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref copingWindowHandler, handler2 - value, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        ///     Event raised to get parameter values from the browser, and transfer to drive
        /// </summary>
        public event EventHandler<EventArgs> CopyOfflineValuesToDrive
        {
            add
            {
                EventHandler<EventArgs> handler = copyOfflineValuesToDriveHandler;
                EventHandler<EventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref copyOfflineValuesToDriveHandler, handler2 + value, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EventHandler<EventArgs> handler = copyOfflineValuesToDriveHandler;
                EventHandler<EventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref copyOfflineValuesToDriveHandler, handler2 - value, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        ///     Event raised to get indication that the user has asked for displaying a parameter value by using the search functionallity
        /// </summary>
        public event EventHandler<ParameterEventArgs> ParameterEntered
        {
            add
            {
                EventHandler<ParameterEventArgs> handler = parameterEnteredHandler;
                EventHandler<ParameterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref parameterEnteredHandler, handler2 + value, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EventHandler<ParameterEventArgs> handler = parameterEnteredHandler;
                EventHandler<ParameterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref parameterEnteredHandler, handler2 - value, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        ///     Event raised to get indication that the user want to delete the selected parameters
        /// </summary>
        public event EventHandler<ParameterEventArgs> DeleteParameters
        {
            add
            {
                EventHandler<ParameterEventArgs> handler = deleteParametersHandler;
                EventHandler<ParameterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref deleteParametersHandler, handler2 + value, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EventHandler<ParameterEventArgs> handler = deleteParametersHandler;
                EventHandler<ParameterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref deleteParametersHandler, handler2 - value, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        ///     Event raised make the "view" collaps or expand
        /// </summary>
        public event EventHandler<ParameterFilterEventArgs> ExpandingCollapsingParameters
        {
            add
            {
                EventHandler<ParameterFilterEventArgs> handler = expandingCollapsingParametersHandler;
                EventHandler<ParameterFilterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref expandingCollapsingParametersHandler, handler2 + value, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EventHandler<ParameterFilterEventArgs> handler = expandingCollapsingParametersHandler;
                EventHandler<ParameterFilterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref expandingCollapsingParametersHandler, handler2 - value, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        ///     Event raised to indicate that the filter status has been changed
        /// </summary>
        public event EventHandler<ParameterFilterEventArgs> FilterStatusChangedEventHandler
        {
            add
            {
                EventHandler<ParameterFilterEventArgs> handler = filterStatusChangedHandler;
                EventHandler<ParameterFilterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref filterStatusChangedHandler, handler2 + value, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EventHandler<ParameterFilterEventArgs> handler = filterStatusChangedHandler;
                EventHandler<ParameterFilterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref filterStatusChangedHandler, handler2 - value, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        ///     Event risen when visibility of the parameter group changes
        /// </summary>
        public event EventHandler<GroupVisibilityEventArgs> GroupVisibilityChanging
        {
            add
            {
                EventHandler<GroupVisibilityEventArgs> handler = groupVisibilityChangingHandler;
                EventHandler<GroupVisibilityEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref groupVisibilityChangingHandler, handler2 + value, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EventHandler<GroupVisibilityEventArgs> handler = groupVisibilityChangingHandler;
                EventHandler<GroupVisibilityEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref groupVisibilityChangingHandler, handler2 - value, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Uses the same compare-and-swap accessors as the events above.
        /// </summary>
        public event EventHandler<ParameterEventArgs> CopyParameter
        {
            add
            {
                EventHandler<ParameterEventArgs> handler = copyParameterHandler;
                EventHandler<ParameterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref copyParameterHandler, handler2 + value, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EventHandler<ParameterEventArgs> handler = copyParameterHandler;
                EventHandler<ParameterEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    handler = Interlocked.CompareExchange(ref copyParameterHandler, handler2 - value, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        ///     Event rised on property changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // This field holds the whole invocation list, so subscribers registered through
                // INotifyPropertyChanged and through this class share one list.
                var handler = propertyChangedHandler;
                PropertyChangedEventHandler handler2;
                PropertyChangedEventHandler value2;
                do
                {
                    handler2 = handler;
                    // Delegate.Combine returns a plain Delegate, so the cast back to
                    // PropertyChangedEventHandler is needed. Combining with a null field returns
                    // the new handler alone, and a null value leaves the list as it is.
                    value2 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    // Same retry as the other events: if another thread changed the field in
                    // between, value2 is discarded and rebuilt from the newer list.
                    handler = Interlocked.CompareExchange(ref propertyChangedHandler, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                var handler = propertyChangedHandler;
                PropertyChangedEventHandler handler2;
                PropertyChangedEventHandler value2;
                do
                {
                    handler2 = handler;
                    // Delegate.Remove returns null once the last handler is gone, so raising
                    // PropertyChanged must tolerate a null field.
                    value2 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange(ref propertyChangedHandler, value2, handler2);
                }
                while (handler != handler2);
            }
        }
        #endregion
    }
}
