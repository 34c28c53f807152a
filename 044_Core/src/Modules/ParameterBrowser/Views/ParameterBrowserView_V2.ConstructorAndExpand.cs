/*
 * Registers this view's dependency properties and fixed layout widths once per type, wires
 * injected services into a new instance, and switches between an expanded and a restored layout.
 * The static constructor runs before the first instance is built and sets the registered defaults.
 * The instance constructor then overrides many of those defaults with local values. ExecuteExpand
 * and ExecuteRestore only forward to ExpandView and RestoreView. Those two write the same four
 * members with opposite values, so isColappsed, ShowLeftToolBar and the two button visibilities
 * always change together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Unity;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.Grid;
using Core.UserControls;
using Core.Utils;
using Core.Lib.ViewModel;
using Core.Lib.BaseClass;

namespace Core.Modules.ParameterBrowser.Views
{
    public partial class ParameterBrowserView_V2 : ViewControl, IParameterBrowserView, Core.Lib.Interface.IViewWithClosing, Core.Lib.Interface.IView, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Runs once per application domain before the type is first used, so every instance shares
        /// these registrations and widths.
        /// </summary>
        static ParameterBrowserView_V2()
        {
            // Most flags register a default of false, and IsDownloadSetEnabled registers true. The
            // instance constructor sets several of them to true, so these defaults come back only
            // if a local value is cleared.
            IsCopyEnabledProperty = DependencyProperty.Register(nameof(IsCopyEnabled), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(false));
            IsCopyWindowEnabledProperty = DependencyProperty.Register(nameof(IsCopyWindowEnabled), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(false));
            IsDownloadSetEnabledProperty = DependencyProperty.Register(nameof(IsDownloadSetEnabled), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(true));
            IsPrintEnabledProperty = DependencyProperty.Register(nameof(IsPrintEnabled), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(false));
            IsExportEnabledProperty = DependencyProperty.Register(nameof(IsExportEnabled), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(false));
            IsSaveParameterEnabledProperty = DependencyProperty.Register(nameof(IsSaveParameterEnabled), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(false));
            IsTransferToDriveEnabledProperty = DependencyProperty.Register(nameof(IsTransferToDriveEnabled), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(false));
            // IsOfflineValueColumnVisible is not assigned in the instance constructor, so it reads
            // false until something sets it.
            IsOfflineValueColumnVisibleProperty = DependencyProperty.Register(nameof(IsOfflineValueColumnVisible), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(false));

            ChangeDriveVisibilityProperty = DependencyProperty.Register(nameof(ChangeDriveVisibility), typeof(Visibility), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(Visibility.Collapsed));
            DownloadSetVisibilityProperty = DependencyProperty.Register(nameof(DownloadSetVisibility), typeof(Visibility), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(Visibility.Collapsed));
            // Both expand and restore buttons register Visible as their default. The instance
            // constructor collapses the restore button so that only one of the pair shows.
            ExpandButtonVisibilityProperty = DependencyProperty.Register(nameof(ExpandButtonVisibility), typeof(Visibility), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(Visibility.Visible));
            RestoreButtonVisibilityProperty = DependencyProperty.Register(nameof(RestoreButtonVisibility), typeof(Visibility), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(Visibility.Visible));
            IsDownloadToDriveButtonVisibleProperty = DependencyProperty.Register(nameof(IsDownloadToDriveButtonVisible), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(false));
            CustomButtonVisibilityProperty = DependencyProperty.Register(nameof(CustomButtonVisibility), typeof(Visibility), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(Visibility.Collapsed));
            ParameterBrowserView_V2.CanEnableUpdatingProperty = DependencyProperty.Register(nameof(CanEnableUpdating), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(false));
            ParameterBrowserView_V2.CanChangeDriveItemProperty = DependencyProperty.Register(nameof(CanChangeDriveItem), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(false));
            ParameterBrowserView_V2.CanChangeDriveProperty = DependencyProperty.Register(nameof(CanChangeDrive), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(false));
            ParameterBrowserView_V2.CanDeleteParameterProperty = DependencyProperty.Register(nameof(CanDeleteParameter), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(false));
            ParameterBrowserView_V2.CanAddParameterProperty = DependencyProperty.Register(nameof(CanAddParameter), typeof(bool), typeof(ParameterBrowserView_V2), new UIPropertyMetadata(false));
            // Registered without metadata, so the default for both tooltip strings is null. The
            // instance constructor replaces it with an empty string.
            ParameterBrowserView_V2.SaveParameterTooltipProperty = DependencyProperty.Register(nameof(SaveParameterTooltip), typeof(string), typeof(ParameterBrowserView_V2));
            ParameterBrowserView_V2.TransferToDriveTooltipProperty = DependencyProperty.Register(nameof(TransferToDriveTooltip), typeof(string), typeof(ParameterBrowserView_V2));

            // Shared by all instances and assigned only here, so changing one value affects every
            // view of this type.
            smallColumnWidth = 45d;
            numberOfParameterWidth = 120d;
            expandButtonWidth = 105d;
            restoreButtonWidth = 105d;
            wideColumnWidth = 160d;
            mediumColumnWidth = 60d;
            secondMediumColumnWidth = 60d;
            filterButtonWidth = 50d;
            setButtonWidth = 25d;
            // Set after all the assignments above, so a true value means the registrations and
            // widths are already in place.
            staticInitialized = true;
        }

        /// <summary>
        /// Explicit interface member that reads and writes this element's own Cursor. Callers
        /// holding IParameterBrowserView change the same cursor the control shows.
        /// </summary>
        Cursor IParameterBrowserView.Cursor
        {
            // NoInlining keeps the JIT from inlining these accessors into their callers.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Cursor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.Cursor = value;
            }
        }
        /// <summary>
        /// Gets or sets the data context.
        /// </summary>
        /// <value>The data context.</value>
        object Core.Lib.Interface.IView.DataContext
        {
            // Forwards to the element's DataContext, so a value set through IView reaches the same
            // bindings as one set directly on the control.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.DataContext;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.DataContext = value;
            }
        }
        /// <summary>
        /// The view model is not handed in here. The data context has to be set through
        /// IView.DataContext or by the caller.
        /// </summary>
        public ParameterBrowserView_V2(IDriveService driveService, ILocalizationProvider localizationProvider, ICustomLogger logger, IUnityContainer unityContainer,
            IParameterColumnCreator parameterColumnCreator, ICustomDisplayFormatTypeConverter customDisplayFormatTypeConverter, IPdfManual pdfManual)
        {
            // Loads the markup first, so the values assigned below replace any values the markup
            // set on the same properties.
            InitializeComponent();
            this.driveService = driveService;
            this.loc = localizationProvider;
            this._logger = logger;
            this._unityContainer = unityContainer;
            this.parameterColumnCreator = parameterColumnCreator;
            this.customDisplayFormatTypeConverter = customDisplayFormatTypeConverter;
            this.pdfManual = pdfManual;
            // Both column lists start empty rather than null.
            this.ParameterColumns = new List<ValueColumn>();
            this.sortableColumns = new List<GridColumnDetails>();
            // Each instance gets a new random Guid when it is created, so two views never share
            // this identifier.
            this._instanceIdentifierOnCreate = Guid.NewGuid();

            // These local values take precedence over the registered defaults. For example,
            // IsCopyEnabled registers false but reads true on a freshly built view.
            this.IsDownloadSetEnabled = true;
            this.IsExportEnabled = true;
            this.IsCopyEnabled = true;
            this.IsSaveParameterEnabled = true;
            this.IsPrintEnabled = true;
            this.IsTransferToDriveEnabled = true;
            this.IsCopyWindowEnabled = true;
            this.DownloadSetVisibility = Visibility.Visible;
            this.ChangeDriveVisibility = Visibility.Visible;

            // Matches the state RestoreView produces for the two buttons. The view starts with the
            // expand button showing and the restore button hidden, but ShowLeftToolBar and
            // isColappsed are not set here.
            this.ExpandButtonVisibility = Visibility.Visible;
            this.RestoreButtonVisibility = Visibility.Collapsed;
            this.IsDownloadToDriveButtonVisible = false;
            this.CustomButtonVisibility = Visibility.Collapsed;
            // These capability flags are set to false, the same value as their registered
            // defaults.
            this.CanEnableUpdating = false;
            this.CanChangeDriveItem = false;
            this.CanChangeDrive = false;

            this.CanDeleteParameter = false;
            this.CanAddParameter = false;
            // Empty strings replace the null registered default, so code reading the tooltips sees
            // a string instead of null.
            this.SaveParameterTooltip = string.Empty;
            this.TransferToDriveTooltip = string.Empty;
        }

        /// <summary>
        /// Expand hides the left toolbar and shows the restore button; restore does the opposite.
        /// </summary>
        private void ExpandView()
        {
            // Sets the collapsed flag first, then hides the left toolbar and swaps the buttons, so
            // only the restore button remains visible.
            isColappsed = true;
            ShowLeftToolBar = false;
            ExpandButtonVisibility = Visibility.Collapsed;
            RestoreButtonVisibility = Visibility.Visible;
        }

        private void RestoreView()
        {
            // Mirror of ExpandView. Every member ExpandView changes is put back here, so calling
            // one after the other returns to the starting button state.
            isColappsed = false;
            ShowLeftToolBar = true;
            ExpandButtonVisibility = Visibility.Visible;
            RestoreButtonVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The parameter is ignored. The object signature only lets the method be used where a
        /// single-argument execute handler is expected.
        /// </summary>
        private void ExecuteExpand(object parameter)
        {
            this.ExpandView();
        }

        /// <summary>
        /// Also ignores its argument and only calls RestoreView.
        /// </summary>
        private void ExecuteRestore(object parameter)
        {
            this.RestoreView();
        }

        /// <summary>s
        /// Identifies the IsCopyEnabled dependency property.
        /// </summary>
        /// <summary>
        /// Identifies the IsCopyWindowEnabled dependency property.
        /// </summary>
        /// <summary>
        /// Identifies the IsDownloadSetEnabled dependency property.
        /// </summary>
        /// <summary>
        /// Identifies the IsPrintEnabled dependency property.
        /// </summary>
        /// <summary>
        /// Identifies the IsExportEnabled dependency property.
        /// </summary>
        /// <summary>
        /// Identifies the IsSaveParameterEnabled dependency property.
        /// </summary>
        /// <summary>
        /// Identifies the IsTransferToDriveEnabled dependency property.
        /// </summary>
        /// <summary>
        /// Identifies the IsOfflineValueColumnVisible dependency property
        /// </summary>
        static double smallColumnWidth;

        /// <summary>
        /// Like the other width fields, it has no initializer and gets its value only in the static
        /// constructor.
        /// </summary>
        static double numberOfParameterWidth;

        static double expandButtonWidth;

        static double restoreButtonWidth;

        static double wideColumnWidth;

        static double mediumColumnWidth;

        static double secondMediumColumnWidth;

        static double filterButtonWidth;

        static double setButtonWidth;

        /// <summary>
        /// Stays false until the static constructor's last step sets it to true.
        /// </summary>
        static bool staticInitialized;
    }
}
