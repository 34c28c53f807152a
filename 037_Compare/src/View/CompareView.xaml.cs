/*
 * Hosts a screen that compares the parameters of two drive parameter sources, picked in the
 * MasterDrive and SlaveDrive selectors, and lists them in CompareGrid. The constructor builds the
 * grid columns and a Ctrl+A binding. ButtonStartCompare checks the long-operation lock and
 * authentication, asks CompareViewModel to load data and enables copying per side. The copy
 * handlers, export and cleanup reach the view model through DataContext and do nothing when it is
 * not a CompareViewModel. The localization provider supplies every header and message text.
 */
using Compare.ViewModel;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Utils;
using Core.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Compare.View
{
    public partial class CompareView : UserControl, IView
    {
        /// <summary>
        /// Taken from the "Loc" resource. It supplies all column headers and message texts, and
        /// Clean disposes it.
        /// </summary>
        private readonly LocalizationProvider loc;

        private readonly DelegateCommand<object> selectAllCommand;

        public CompareView()
        {
            ViewHelper.SetComboBoxItems(this);
            InitializeComponent();

            // This follows InitializeComponent so that resources declared in the control's XAML
            // can be found. FindResource throws when no such resource exists.
            this.loc = (LocalizationProvider) FindResource("Loc");
            loc.Initialize(FactoryInstanceContainer.EventAggregator, this);
            // Column headers are translated through loc, so the grid is built only after loc is
            // initialized.
            InitializeGrid();

            // The Ctrl+A binding is registered on this instance, so it applies only to this
            // CompareView.
            selectAllCommand = new DelegateCommand<object>(parameter => CompareGrid.SelectAll());
            var ctrlA = new InputBinding(selectAllCommand, new KeyGesture(Key.A, ModifierKeys.Control));
            InputBindings.Add(ctrlA);
        }

        /// <summary>
        /// The view model step is skipped when DataContext is null or not a CompareViewModel.
        /// </summary>
        public void Clean()
        {
            loc?.Dispose();
            if (DataContext is CompareViewModel viewModel)
            {
                viewModel.Clean();
            }
        }

        /// <summary>
        /// Returns before any dialog when either selector is empty. The confirmation message
        /// appears only after ExportToFile returns.
        /// </summary>
        public void SaveCompareResult()
        {
            var masterDrive = MasterDrive.SelectedItem as IDriveParameterSource;
            var slaveDrive = SlaveDrive.SelectedItem as IDriveParameterSource;
            if (masterDrive == null || slaveDrive == null)
            {
                return;
            }

            string description = loc.GetTranslation(this, "CompareFileDescription");

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.OverwritePrompt = true;
            // The translated description plus " (*.xls)" is the visible label, and only *.xls
            // files are listed. DefaultExt supplies .xls when a name is typed without an
            // extension.
            saveFileDialog.Filter = description + " (*.xls)|*.xls";
            saveFileDialog.DefaultExt = "xls";

            if (saveFileDialog.ShowDialog() == true)
            {
                CompareViewModel viewmodel;
                // Here the dialog has already been answered, but nothing is written and no message
                // appears.
                if ((viewmodel = DataContext as CompareViewModel) == null)
                {
                    return;
                }

                viewmodel.ExportToFile(saveFileDialog.FileName, masterDrive, slaveDrive);
                MessageBox.Show(loc.GetTranslation(this, "ExportDone"));
            }
        }

        public UserControl ToUserControl()
        {
            return this;
        }

        /// <summary>
        /// Any answer other than Yes cancels. Otherwise the CompareParameter rows selected in the
        /// grid are handed to CopyToSource.
        /// </summary>
        private void CopyAll(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(loc.GetTranslation(this, "Question2CopyAll"), string.Empty, MessageBoxButton.YesNo)
                != MessageBoxResult.Yes)
            {
                return;
            }

            IList selectedItems = CompareGrid.SelectedItems;
            if (DataContext is CompareViewModel active && selectedItems != null)
            {
                var copySet = new List<CompareParameter>();
                // Items that are not CompareParameter are skipped, so an empty list is still
                // passed on when nothing usable is selected.
                foreach (var item in selectedItems)
                    if (item is CompareParameter para)
                    {
                        copySet.Add(para);
                    }

                active.CopyToSource(copySet);
            }
        }

        /// <summary>
        /// Uses the same confirmation text and collection as CopyAll, but passes the rows to
        /// CopyToTarget.
        /// </summary>
        private void GetSelection(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(loc.GetTranslation(this, "Question2CopyAll"), string.Empty, MessageBoxButton.YesNo)
                != MessageBoxResult.Yes)
            {
                return;
            }

            IList selectedItems = CompareGrid.SelectedItems;
            if (DataContext is CompareViewModel active && selectedItems != null)
            {
                var copySet = new List<CompareParameter>();
                foreach (var item in selectedItems)
                    if (item is CompareParameter para)
                    {
                        copySet.Add(para);
                    }

                active.CopyToTarget(copySet);
            }
        }

        /// <summary>
        /// A null style keeps the grid's default cell style.
        /// </summary>
        private void CreateColumn(string propertyPath, double width, double minWidth, Visibility visibility, Style style, string headerResource)
        {
            var column = new DataGridTextColumn();
            if (style != null)
            {
                column.CellStyle = style;
            }

            var binding = new Binding();
            binding.Path = new PropertyPath(propertyPath);
            // With OneWay, cell edits are never written back to the row item.
            binding.Mode = BindingMode.OneWay;

            column.Binding = binding;
            // MinWidth wins when larger: width 50 with minWidth 200 yields a column at least 200
            // pixels wide.
            column.Width = new DataGridLength(width, DataGridLengthUnitType.Pixel);
            column.MinWidth = minWidth;
            column.Visibility = visibility;
            column.Header = loc.GetTranslation(this, headerResource);
            CompareGrid.Columns.Add(column);
        }

        /// <summary>
        /// Index and name use "MaskConfidendParameter", and the value, unit and note columns use
        /// "NormalTextColumn". The indexer returns null for a missing key, so the column then keeps
        /// the default style.
        /// </summary>
        private void InitializeGrid()
        {
            Style style = (Style) Resources["MaskConfidendParameter"];
            Style container = (Style) Resources["NormalTextColumn"];

            CreateColumn("Index", 50, 40, Visibility.Visible, style, "Question1ParameterTableIndex");
            CreateColumn("Name", 50, 200, Visibility.Visible, style, "Question1ParameterTableName");
            CreateColumn("MasterDisplayString", 50, 100, Visibility.Visible, container, "Question1ParameterTableMasterValue");
            CreateColumn("MasterUnit", 50, 50, Visibility.Visible, container, "Question1ParameterTableMasterUnit");

            CreateColumn("SlaveDisplayString", 50, 100, Visibility.Visible, container, "Question1ParameterTableMasterValue");
            CreateColumn("SlaveUnit", 50, 50, Visibility.Visible, container, "Question1ParameterTableMasterUnit");
            CreateColumn("Note", 50, 200, Visibility.Visible, container, "Question1ParameterTableName");
        }

        private void OpenFile_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is CompareViewModel active)
            {
                active.OpenFile();
            }
        }

        private void ButtonStartCompare(object sender, RoutedEventArgs e)
        {
            // The lock check is skipped when there is no active drive service or drive.
            var activeDriveService = InstanceContainer.ActiveDriveService;
            if (activeDriveService != null && activeDriveService.ActiveDrive != null
                && activeDriveService.ActiveDrive.LongOperationPrevented())
            {
                return;
            }

            if (!(DataContext is CompareViewModel active))
            {
                return;
            }

            var masterDrive = MasterDrive.SelectedItem as IDriveParameterSource;
            var slaveDrive = SlaveDrive.SelectedItem as IDriveParameterSource;
            // If either selector is empty, nothing is loaded and the copy buttons keep their
            // state. The binding steps below still run with the view model's current Parameters.
            if (masterDrive != null && slaveDrive != null)
            {
                // The direct casts throw unless both sources implement
                // IAuthenticatedDriveParameterSource. If either side is unauthenticated, a message
                // is shown and nothing is loaded.
                if (!((IAuthenticatedDriveParameterSource) masterDrive).IsUserAuthenticated
                    || !((IAuthenticatedDriveParameterSource) slaveDrive).IsUserAuthenticated)
                {
                    MessageBox.Show(loc.GetTranslation("UserNotAuthenticated"));
                    return;
                }

                // .Value throws if a checkbox is indeterminate. ShowDifferences and CompareAll go
                // straight to LoadData.
                if (ValueCompare.IsChecked.Value)
                {
                    active.LoadData(masterDrive, slaveDrive, ShowDifferences.IsChecked.Value, CompareAll.IsChecked.Value);

                    DataSourceType masterType = masterDrive.DriveProperties.SourceType;
                    // Copying is enabled per side only for Drive (online) or File sources, so a side of
                    // any other source type can never receive copied parameters from this screen.
                    CopyToSource.IsEnabled = masterType == DataSourceType.Drive || masterType == DataSourceType.File;

                    DataSourceType slaveType = slaveDrive.DriveProperties.SourceType;
                    CopyToTarget.IsEnabled = slaveType == DataSourceType.Drive || slaveType == DataSourceType.File;
                }
                else
                {
                    // Without a value comparison, nothing is loaded, so both copy directions are
                    // disabled.
                    CopyToSource.IsEnabled = false;
                    CopyToTarget.IsEnabled = false;
                }
            }

            ((CollectionViewSource) FindResource("ParametersSource")).Source = active.Parameters;
            // The save control binds to the view model, and the view model gets a reference back
            // to this view.
            SaveFile.DataContext = active;
            active.View = this;
        }

        private void UnLoadedView(object sender, RoutedEventArgs e)
        {
            if (ActivityChanged != null)
            {
                // Removing the event's own delegate from itself leaves ActivityChanged with no
                // subscribers after unloading.
                ActivityChanged -= ActivityChanged;
            }
        }

        public event EventHandler<ContentActiveEventArgs> ActivityChanged;

        public Func<object> Dispose { get; set; }

        public bool HasFocus { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// Writing through DataContextProperty makes the interface setter equivalent to setting
        /// DataContext. Bindings and the CompareViewModel checks therefore see the new value.
        /// </summary>
        object IView.DataContext
        {
            get => DataContext;
            set => SetValue(FrameworkElement.DataContextProperty, value);
        }

        public string ModuleName { get; set; }

        public Func<object> ReconnectDataSource { get; set; }
    }
}
