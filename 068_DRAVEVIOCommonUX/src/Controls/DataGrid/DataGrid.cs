/*
 * Extends the WPF DataGrid with styling properties, a pagination bar and a footer row that follows
 * the main grid's columns. Pagination is built in code: when ItemsSource changes, when the
 * template is applied or when UsePagination turns on, PaginationChanged puts a new Pagination
 * control into the "PaginationPanel" template part and binds its texts and visibility flags back
 * to this grid. The footer depends on FooterData, which is coerced into FooterDataInternal as a
 * one-element list, and on each layout pass, which compares cached column widths and alignments
 * and rebuilds the "Footer" grid's columns when they differ. The two commands read and write
 * selection through an IPagingCollectionView ItemsSource. When a template part is missing, the
 * feature that needs it does nothing.
 */
using DRAVEVIO.CommonUX.Controls.Pagination;
using DRAVEVIO.CommonUX.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IPaginationListener = DRAVEVIO.CommonUX.Controls.Pagination.IPaginationListener;

namespace DRAVEVIO.CommonUX.Controls.DataGrid
{
    public class DataGrid : System.Windows.Controls.DataGrid, IPaginationListener
    {
        /// <summary>
        /// Holds the Pagination control most recently built by PaginationChanged. Each rebuild
        /// replaces it after clearing the panel, so only one instance is shown at a time.
        /// </summary>
        private Pagination.Pagination _pagination;

        [HideFromDocumentation]
        public static readonly DependencyProperty RefreshCounterProperty =
            DependencyProperty.Register("RefreshCounter", typeof(int), typeof(DataGrid), new PropertyMetadata(0));

        [HideFromDocumentation]
        public int RefreshCounter
        {
            get { return (int)GetValue(RefreshCounterProperty); }
            set { SetValue(RefreshCounterProperty, value); }
        }

        #region SideMarginsEnabled dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty SideMarginsEnabledProperty =
            DependencyProperty.Register("SideMarginsEnabled", typeof(bool), typeof(DataGrid), new PropertyMetadata(Boolean.Parse("true")));

        public bool SideMarginsEnabled
        {
            get { return (bool)GetValue(SideMarginsEnabledProperty); }
            set { SetValue(SideMarginsEnabledProperty, value); }
        }
        #endregion

        #region Status1Color dependency property.
        /// <summary>
        /// No default value is registered, so each StatusNColor is null until the constructor
        /// assigns a brush from the main window's resources.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty Status1ColorProperty =
            DependencyProperty.Register("Status1Color", typeof(SolidColorBrush), typeof(DataGrid));

        public SolidColorBrush Status1Color
        {
            get { return (SolidColorBrush)GetValue(Status1ColorProperty); }
            set { SetValue(Status1ColorProperty, value); }
        }
        #endregion

        #region Status2Color dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty Status2ColorProperty =
            DependencyProperty.Register("Status2Color", typeof(SolidColorBrush), typeof(DataGrid));

        public SolidColorBrush Status2Color
        {
            get { return (SolidColorBrush)GetValue(Status2ColorProperty); }
            set { SetValue(Status2ColorProperty, value); }
        }
        #endregion

        #region Status3Color dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty Status3ColorProperty =
            DependencyProperty.Register("Status3Color", typeof(SolidColorBrush), typeof(DataGrid));

        public SolidColorBrush Status3Color
        {
            get { return (SolidColorBrush)GetValue(Status3ColorProperty); }
            set { SetValue(Status3ColorProperty, value); }
        }
        #endregion

        #region Status4Color dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty Status4ColorProperty =
            DependencyProperty.Register("Status4Color", typeof(SolidColorBrush), typeof(DataGrid));

        public SolidColorBrush Status4Color
        {
            get { return (SolidColorBrush)GetValue(Status4ColorProperty); }
            set { SetValue(Status4ColorProperty, value); }
        }
        #endregion

        #region Status5Color dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty Status5ColorProperty =
            DependencyProperty.Register("Status5Color", typeof(SolidColorBrush), typeof(DataGrid));

        public SolidColorBrush Status5Color
        {
            get { return (SolidColorBrush)GetValue(Status5ColorProperty); }
            set { SetValue(Status5ColorProperty, value); }
        }
        #endregion

        #region Status6Color dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty Status6ColorProperty =
            DependencyProperty.Register("Status6Color", typeof(SolidColorBrush), typeof(DataGrid));

        public SolidColorBrush Status6Color
        {
            get { return (SolidColorBrush)GetValue(Status6ColorProperty); }
            set { SetValue(Status6ColorProperty, value); }
        }
        #endregion

        #region CustomContent dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty CustomContentProperty =
            DependencyProperty.Register("CustomContent", typeof(FrameworkElement), typeof(DataGrid));

        public FrameworkElement CustomContent
        {
            get { return (FrameworkElement)GetValue(CustomContentProperty); }
            set { SetValue(CustomContentProperty, value); }
        }
        #endregion

        #region ShowingVisibleDependency property.
        /// <summary>
        /// Defaults to true. PaginationChanged binds the Pagination control's matching property to
        /// this one by name, so later changes reach the control that is currently shown.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ShowingVisibleProperty =
            DependencyProperty.Register("ShowingVisible", typeof(bool), typeof(DataGrid), new PropertyMetadata(Boolean.Parse("true")));

        public bool ShowingVisible
        {
            get { return (bool)GetValue(ShowingVisibleProperty); }
            set { SetValue(ShowingVisibleProperty, value); }
        }
        #endregion

        #region PageVisibleDependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty PageVisibleProperty =
            DependencyProperty.Register("PageVisible", typeof(bool), typeof(DataGrid), new PropertyMetadata(Boolean.Parse("true")));

        public bool PageVisible
        {
            get { return (bool)GetValue(PageVisibleProperty); }
            set { SetValue(PageVisibleProperty, value); }
        }
        #endregion

        #region CaretsVisibleDependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty CaretsVisibleProperty =
            DependencyProperty.Register("CaretsVisible", typeof(bool), typeof(DataGrid), new PropertyMetadata(Boolean.Parse("true")));

        public bool CaretsVisible
        {
            get { return (bool)GetValue(CaretsVisibleProperty); }
            set { SetValue(CaretsVisibleProperty, value); }
        }
        #endregion

        #region PagingVisibleDependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty PagingVisibleProperty =
            DependencyProperty.Register("PagingVisible", typeof(bool), typeof(DataGrid), new PropertyMetadata(Boolean.Parse("true")));

        public bool PagingVisible
        {
            get { return (bool)GetValue(PagingVisibleProperty); }
            set { SetValue(PagingVisibleProperty, value); }
        }
        #endregion

        #region UsePaginationDependency property.
        /// <summary>
        /// Defaults to false, so pagination is built only after this is turned on.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty UsePaginationProperty =
            DependencyProperty.Register("UsePagination", typeof(bool), typeof(DataGrid),
                new PropertyMetadata(Boolean.Parse("false"), new PropertyChangedCallback(UsePaginationChangedCallback)));

        public bool UsePagination
        {
            get { return (bool)GetValue(UsePaginationProperty); }
            set { SetValue(UsePaginationProperty, value); }
        }

        /// <summary>
        /// Acts only on a change to true, by building the pagination bar. A change to false leaves
        /// any control already in the panel untouched.
        /// </summary>
        private static void UsePaginationChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as DataGrid;

            if (grid.UsePagination)
            {
                grid.PaginationChanged();
            }
        }
        #endregion

        #region ShowingText dependency property.
        /// <summary>
        /// The four text properties below hold the pagination labels. Each one is bound by name
        /// into the Pagination control.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ShowingTextProperty =
            DependencyProperty.Register("ShowingText", typeof(string), typeof(DataGrid), new PropertyMetadata("Showing"));

        public string ShowingText
        {
            get { return (string)GetValue(ShowingTextProperty); }
            set { SetValue(ShowingTextProperty, value); }
        }
        #endregion

        #region ItemsPerPageText dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty ItemsPerPageTextProperty =
            DependencyProperty.Register("ItemsPerPageText", typeof(string), typeof(DataGrid), new PropertyMetadata("Items per page"));

        public string ItemsPerPageText
        {
            get { return (string)GetValue(ItemsPerPageTextProperty); }
            set { SetValue(ItemsPerPageTextProperty, value); }
        }
        #endregion

        #region PageText dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty PageTextProperty =
            DependencyProperty.Register("PageText", typeof(string), typeof(DataGrid), new PropertyMetadata("Page"));

        public string PageText
        {
            get { return (string)GetValue(PageTextProperty); }
            set { SetValue(PageTextProperty, value); }
        }
        #endregion

        #region GoToPageText dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty GoToPageTextProperty =
            DependencyProperty.Register("GoToPageText", typeof(string), typeof(DataGrid), new PropertyMetadata("Go to page"));

        public string GoToPageText
        {
            get { return (string)GetValue(GoToPageTextProperty); }
            set { SetValue(GoToPageTextProperty, value); }
        }
        #endregion

        /// <summary>
        /// The default list is a single instance held by the property metadata, so every grid that
        /// does not set its own shares it. It is handed to Pagination only while PaginationChanged
        /// builds the control and is not bound, so a new value appears only at the next rebuild.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ItemsPerPageOptionsProperty =
            DependencyProperty.Register("ItemsPerPageOptions", typeof(List<int>), typeof(DataGrid),
                new PropertyMetadata(new List<int>() { 2, 3, 5, 10, 25, 50, 100 }));

        [HideFromDocumentation]
        public List<int> ItemsPerPageOptions
        {
            get { return (List<int>)GetValue(ItemsPerPageOptionsProperty); }
            set { SetValue(ItemsPerPageOptionsProperty, value); }
        }

        #region SelectAllEnabled
        /// <summary>
        /// Tri-state header check: true, false or null. SelectRowCommand writes SelectStatus() of
        /// the collection here, and SelectAllCommand reads it.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty SelectAllStatusProperty =
            DependencyProperty.Register("SelectAllStatus", typeof(bool?), typeof(DataGrid),
                new PropertyMetadata(Boolean.Parse("false")));

        public bool? SelectAllStatus
        {
            get { return (bool?)GetValue(SelectAllStatusProperty); }
            set { SetValue(SelectAllStatusProperty, value); }
        }

        [HideFromDocumentation]
        public static readonly DependencyProperty SelectAllCommandProperty =
            DependencyProperty.Register("SelectAllCommand", typeof(Command), typeof(DataGrid));

        public Command SelectAllCommand
        {
            get { return (Command)GetValue(SelectAllCommandProperty); }
            set { SetValue(SelectAllCommandProperty, value); }
        }
        #endregion SelectAllEnabled

        #region SelectableRows dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty SelectableRowsProperty =
            DependencyProperty.Register("SelectableRows", typeof(bool), typeof(DataGrid),
                new PropertyMetadata(Boolean.Parse("false")));

        public bool SelectableRows
        {
            get { return (bool)GetValue(SelectableRowsProperty); }
            set { SetValue(SelectableRowsProperty, value); }
        }
        #endregion

        #region FitToContentDependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty FitToContentProperty =
            DependencyProperty.Register("FitToContent", typeof(bool), typeof(DataGrid),
                new PropertyMetadata(Boolean.Parse("false")));

        public bool FitToContent
        {
            get { return (bool)GetValue(FitToContentProperty); }
            set { SetValue(FitToContentProperty, value); }
        }
        #endregion

        #region RowBorder dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty RowBorderProperty =
            DependencyProperty.Register("RowBorder", typeof(DataGridRowBorder), typeof(DataGrid),
                new PropertyMetadata(DataGridRowBorder.Normal));

        public DataGridRowBorder RowBorder
        {
            get { return (DataGridRowBorder)GetValue(RowBorderProperty); }
            set { SetValue(RowBorderProperty, value); }
        }
        #endregion

        #region CustomRowHeightDependency property.
        /// <summary>
        /// No default value is registered, so the int default is 0.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty CustomRowHeightProperty =
            DependencyProperty.Register("CustomRowHeight", typeof(int), typeof(DataGrid));

        public int CustomRowHeight
        {
            get { return (int)GetValue(CustomRowHeightProperty); }
            set { SetValue(CustomRowHeightProperty, value); }
        }
        #endregion

        #region SelectRowEnabled
        [HideFromDocumentation]
        public static readonly DependencyProperty SelectRowCommandProperty =
            DependencyProperty.Register("SelectRowCommand", typeof(Command), typeof(DataGrid));

        public Command SelectRowCommand
        {
            get { return (Command)GetValue(SelectRowCommandProperty); }
            set { SetValue(SelectRowCommandProperty, value); }
        }
        #endregion SelectRowEnabled

        #region RowSizeClass dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty RowSizeClassProperty =
            DependencyProperty.Register("RowSizeClass", typeof(DataGridRowSize), typeof(DataGrid),
                new PropertyMetadata(DataGridRowSize.Medium));

        public DataGridRowSize RowSizeClass
        {
            get { return (DataGridRowSize)GetValue(RowSizeClassProperty); }
            set { SetValue(RowSizeClassProperty, value); }
        }
        #endregion

        #region ExpandRowsDependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty ExpandRowsProperty =
            DependencyProperty.Register("ExpandRows", typeof(bool), typeof(DataGrid),
                new PropertyMetadata(Boolean.Parse("false")));

        public bool ExpandRows
        {
            get { return (bool)GetValue(ExpandRowsProperty); }
            set { SetValue(ExpandRowsProperty, value); }
        }
        #endregion

        #region RowStatusEnabled dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty RowStatusEnabledProperty =
            DependencyProperty.Register("RowStatusEnabled", typeof(bool), typeof(DataGrid),
                new PropertyMetadata(Boolean.Parse("false")));

        public bool RowStatusEnabled
        {
            get { return (bool)GetValue(RowStatusEnabledProperty); }
            set { SetValue(RowStatusEnabledProperty, value); }
        }
        #endregion

        #region ZebraRowIndex dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty ZebraRowIndexProperty =
            DependencyProperty.Register("ZebraRowIndex", typeof(int), typeof(DataGrid), new PropertyMetadata(0));

        public int ZebraRowIndex
        {
            get { return (int)GetValue(ZebraRowIndexProperty); }
            set { SetValue(ZebraRowIndexProperty, value); }
        }
        #endregion ZebraRowIndex

        #region FooterData dependency property.
        /// <summary>
        /// Setting this triggers FooterDataPropertyChangedCallback, which re-coerces
        /// FooterDataInternal so the footer's item follows the new collection.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty FooterDataProperty =
            DependencyProperty.Register("FooterData",
                typeof(System.Collections.ObjectModel.ObservableCollection<DataGridFooterItem>), typeof(DataGrid),
                    new PropertyMetadata(null, new PropertyChangedCallback(FooterDataPropertyChangedCallback)));

        public System.Collections.ObjectModel.ObservableCollection<DataGridFooterItem> FooterData
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<DataGridFooterItem>)GetValue(FooterDataProperty); }
            // WPF bindings and XAML attributes call SetValue directly and skip this setter. So
            // this clearing runs only when code assigns the CLR property. Before the template is
            // applied there is no footer part, so only the value is stored.
            set
            {
                // Clear the footer
                var footer = GetTemplateChild("Footer") as System.Windows.Controls.DataGrid;
                if (footer != null)
                {
                    footer.Columns.Clear();
                }
                // The coercion runs here while FooterData still holds the old collection. If that
                // collection is non-null, the assignment ends up as a fresh list wrapping it
                // rather than null, so the check below is true and Clear empties that fresh list.
                // If the old collection is null, the value stays null.
                FooterDataInternal = null;
                if (FooterDataInternal != null)
                {
                    FooterDataInternal.Clear();
                }
                // When the footer part's ItemsSource is itself an
                // ObservableCollection<DataGridFooterItem>, its items are removed. That empties
                // the collection object itself, wherever else it is referenced.
                var footerCollection = footer != null ? footer.ItemsSource as System.Collections.ObjectModel.ObservableCollection<DataGridFooterItem> : null;
                if (footerCollection != null)
                {
                    footerCollection.Clear();
                }
                if (footer != null)
                {
                    // Makes the footer grid re-read its source after the clearing above.
                    footer.Items.Refresh();
                }

                // Runs last so the clearing steps above still see the old FooterData. The change
                // callback then re-coerces FooterDataInternal from the new value.
                SetValue(FooterDataProperty, value);
            }
        }
        /// <summary>
        /// Re-runs FooterDataInternalCoerceValueCallback so that FooterDataInternal's effective
        /// value wraps the current FooterData.
        /// </summary>
        private static void FooterDataPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(FooterDataInternalProperty);
        }

        /// <summary>
        /// While FooterData is non-null, the effective value is a one-element list holding the
        /// whole FooterData collection. A footer grid fed from it therefore has exactly one row,
        /// whose item is the collection, and the "[i].Value" bindings built in
        /// DataGrid_LayoutUpdated index into that collection. While FooterData is null, the local
        /// value is used.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty FooterDataInternalProperty =
            DependencyProperty.Register("FooterDataInternal",
                typeof(List<object>), typeof(DataGrid), new PropertyMetadata(null, null,
                    new CoerceValueCallback(FooterDataInternalCoerceValueCallback)));

        [HideFromDocumentation]
        public List<object> FooterDataInternal
        {
            get { return (List<object>)GetValue(FooterDataInternalProperty); }
            set { SetValue(FooterDataInternalProperty, value); }
        }
        /// <summary>
        /// Returns a new list on every call, so each coercion yields a distinct object even when
        /// FooterData has not changed. With FooterData null, basevalue passes through unchanged.
        /// </summary>
        private static object FooterDataInternalCoerceValueCallback(DependencyObject d, object basevalue)
        {
            var dg = d as DataGrid;
            if (dg.FooterData != null)
            {
                return new List<object>() { dg.FooterData };
            }
            return basevalue;
        }
        #endregion FooterData

        #region TransparentBackground dependency property.
        [HideFromDocumentation]
        public static readonly DependencyProperty TransparentBackgroundProperty =
            DependencyProperty.Register("TransparentBackground", typeof(bool), typeof(DataGrid),
                new PropertyMetadata(Boolean.Parse("false")));

        public bool TransparentBackground
        {
            get { return (bool)GetValue(TransparentBackgroundProperty); }
            set { SetValue(TransparentBackgroundProperty, value); }
        }
        #endregion

        /// <summary>
        /// Points the default style key at this type, so the theme style written for this DataGrid
        /// is used instead of the base WPF DataGrid style.
        /// </summary>
        static DataGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGrid), new FrameworkPropertyMetadata(typeof(DataGrid)));
        }

        /// <summary>
        /// Cached per-column widths and alignments, indexed like Columns, from the last layout
        /// pass. DataGrid_LayoutUpdated compares them with the live columns to decide whether the
        /// footer needs rebuilding, and resizes them when the counts no longer match.
        /// </summary>
        private List<double> _columnWidths = new List<double>();
        private List<DataGridColumnAlignment> _columnAlignments = new List<DataGridColumnAlignment>();

        /// <summary>
        /// Wires the layout and column-reorder handlers that keep the footer in step, loads the
        /// status brushes and creates both selection commands.
        /// </summary>
        public DataGrid()
        {
            LayoutUpdated += DataGrid_LayoutUpdated;
            ColumnDisplayIndexChanged += new EventHandler<System.Windows.Controls.DataGridColumnEventArgs>(DataGrid_ColumnDisplayIndexChanged);

            // Requires a running Application with a MainWindow already set. Each resource key must
            // resolve to a Color, because unboxing a null from TryFindResource throws. The brushes
            // are set as local values, which outrank style setters.
            var mainWindow = System.Windows.Application.Current.MainWindow;
            Status1Color = new SolidColorBrush((Color)mainWindow.TryFindResource("color-status-red"));
            Status2Color = new SolidColorBrush((Color)mainWindow.TryFindResource("color-status-orange"));
            Status3Color = new SolidColorBrush((Color)mainWindow.TryFindResource("color-status-yellow"));
            Status4Color = new SolidColorBrush((Color)mainWindow.TryFindResource("color-status-blue"));
            Status5Color = new SolidColorBrush((Color)mainWindow.TryFindResource("color-status-magenta"));
            Status6Color = new SolidColorBrush((Color)mainWindow.TryFindResource("color-status-green"));

            // The header checkbox command pushes SelectAllStatus down to every item through the
            // paging collection. It does nothing when ItemsSource is not an IPagingCollectionView.
            SelectAllCommand = new Command()
            {
                ExecuteMethod = o =>
                {
                    var itemCollection = this.ItemsSource as IPagingCollectionView;
                    if (itemCollection != null)
                    {
                        // Both true and null map to true. For example, with status null (some rows
                        // selected) the call is SelectAll(true), and only false gives
                        // SelectAll(false).
                        itemCollection.SelectAll(SelectAllStatus != false);
                    }
                },
                CanExecuteMethod = o =>
                {
                    return true;
                },
            };
            // The row checkbox command recomputes the header's tri-state from the collection after
            // a single row changes, which keeps SelectAllStatus consistent with the rows.
            SelectRowCommand = new Command()
            {
                ExecuteMethod = o =>
                {
                    var itemCollection = this.ItemsSource as IPagingCollectionView;
                    if (itemCollection != null)
                    {
                        SelectAllStatus = itemCollection.SelectStatus();
                    }
                },
                CanExecuteMethod = o =>
                {
                    return true;
                },
            };
        }

        /// <summary>
        /// Mirrors a column reorder onto the footer column at the same collection index. For
        /// example, dragging the column at index 2 to the front sets footer.Columns[2].DisplayIndex
        /// to 0. The equal-count check requires footer columns to be in the same order as Columns,
        /// as the per-column footer build produces them.
        /// </summary>
        private void DataGrid_ColumnDisplayIndexChanged(object sender, System.Windows.Controls.DataGridColumnEventArgs e)
        {
            int columnIndex = Columns.IndexOf(e.Column);
            int displayIndex = e.Column.DisplayIndex;
            var footer = GetTemplateChild("Footer") as System.Windows.Controls.DataGrid;
            if (footer != null && footer.Columns != null && footer.Columns.Count > 0 &&
                footer.Columns.Count == Columns.Count)
            {
                footer.Columns[columnIndex].DisplayIndex = displayIndex;
            }
        }

        /// <summary>
        /// Rebuilds the pagination bar for the new source. If the new source is not an
        /// IPagingCollectionView, PaginationChanged returns early and leaves the panel as it was.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            PaginationChanged();
        }

        /// <summary>
        /// Template parts exist only after the base call. An ItemsSource set before this point made
        /// PaginationChanged return early for lack of a panel, so this call builds the bar for such
        /// a source.
        /// </summary>
        [HideFromDocumentation]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (this.ItemsSource is IPagingCollectionView)
            {
                PaginationChanged();
            }
        }
        /// <summary>
        /// Bails out, in this order, when pagination is off, when CustomContent replaces the bar,
        /// when the template part is missing or when the source is not an IPagingCollectionView.
        /// Otherwise it replaces the panel's contents with a newly configured Pagination control.
        /// </summary>
        [HideFromDocumentation]
        public void PaginationChanged()
        {
            if (!UsePagination || CustomContent != null)
            {
                return;
            }

            var itemCollection = this.ItemsSource as IPagingCollectionView;
            var paginationPanel = GetTemplateChild("PaginationPanel") as Grid;

            if (paginationPanel == null)
            {
                return;
            }

            if (itemCollection == null)
            {
                return;
            }

            // Clearing first makes repeated calls replace the bar instead of stacking controls.
            paginationPanel.Children.Clear();

            // DataContext is the paging collection itself, which makes it the default source for
            // any bindings inside Pagination. ItemsPerPage is copied once from the collection at
            // build time.
            _pagination = new Pagination.Pagination()
            {
                DataContext = this.ItemsSource,
                ItemsPerPage = itemCollection.ItemsPerPage,
                ItemsPerPageOptions = this.ItemsPerPageOptions,
            };
            // Each binding uses this grid as Source and the property name taken from the lambda.
            // Renaming a property here therefore stays consistent, and a lambda that is not a
            // plain property access throws.
            _pagination.SetBinding(Pagination.Pagination.ShowingVisibleProperty,
                this.CreateBinding(() => this.ShowingVisible));
            _pagination.SetBinding(Pagination.Pagination.PageVisibleProperty,
                this.CreateBinding(() => this.PageVisible));
            _pagination.SetBinding(Pagination.Pagination.PagingVisibleProperty,
                this.CreateBinding(() => this.PagingVisible));
            _pagination.SetBinding(Pagination.Pagination.CaretsVisibleProperty,
                this.CreateBinding(() => this.CaretsVisible));
            _pagination.SetBinding(Pagination.Pagination.PageTextProperty,
                this.CreateBinding(() => this.PageText));
            _pagination.SetBinding(Pagination.Pagination.GoToPageTextProperty,
                this.CreateBinding(() => this.GoToPageText));
            _pagination.SetBinding(Pagination.Pagination.ItemsPerPageTextProperty,
                this.CreateBinding(() => this.ItemsPerPageText));
            _pagination.SetBinding(Pagination.Pagination.ShowingTextProperty,
                this.CreateBinding(() => this.ShowingText));
            paginationPanel.Children.Add(_pagination);

            // Called after the control has been added to the panel and its bindings set, so it
            // starts from the values configured above.
            _pagination.RecreatePagination();

        }

        /// <summary>
        /// Builds a Binding whose path is the property named in the lambda and whose source is this
        /// grid. For example, () =&gt; this.PageText gives Binding("PageText") with Source = this.
        /// </summary>
        private System.Windows.Data.Binding CreateBinding(Expression<Func<object>> prop)
        {
            return new System.Windows.Data.Binding(ExtractPropertyName(prop)) { Source = this };
        }

        /// <summary>
        /// Returns the member name from a property-access lambda. Because the lambda returns
        /// object, a value-type property such as bool is wrapped in a Convert node, so () =&gt;
        /// this.ShowingVisible has a UnaryExpression body whose operand gives "ShowingVisible". A
        /// string property needs no conversion and hits the MemberExpression branch. Any other body
        /// throws ArgumentException.
        /// </summary>
        private string ExtractPropertyName(Expression<Func<object>> prop)
        {
            if (prop.Body is UnaryExpression)
            {
                return ((MemberExpression)((UnaryExpression)prop.Body).Operand).Member.Name;
            }
            else
            {
                if (prop.Body is MemberExpression)
                {
                    return ((MemberExpression)prop.Body).Member.Name;
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// Runs after every layout pass, so it rebuilds footer columns only when a width or
        /// alignment differs from the cache. It needs the "Footer" part and a non-null FooterData,
        /// and does nothing otherwise.
        /// </summary>
        private void DataGrid_LayoutUpdated(object sender, EventArgs e)
        {
            var footer = GetTemplateChild("Footer") as System.Windows.Controls.DataGrid;
            if (this.Columns != null && footer != null && this.FooterData != null)
            {
                // Resets both caches to Columns.Count entries of Left and 0.0 when the column
                // count changed or the footer's column count does not match FooterData. The loop
                // below then normally finds a difference and forces a rebuild; only columns that
                // are all Left with zero width would not trigger one.
                if (this.Columns.Count != _columnWidths.Count || footer.Columns.Count != this.FooterData.Count)
                {
                    _columnAlignments.Clear();
                    _columnAlignments.AddRange(Enumerable.Repeat(DataGridColumnAlignment.Left, Columns.Count).ToList());
                    _columnWidths.Clear();
                    _columnWidths.AddRange(Enumerable.Repeat(0.0, Columns.Count).ToList());
                }

                bool layoutChanged = false;
                for (int i = 0; i < Columns.Count; i++)
                {
                    // Every column must be of the DataGridColumn type resolved here, which exposes
                    // Alignment. Any other column makes the as-cast give null, and the next line
                    // throws.
                    var column = Columns[i] as DataGridColumn;
                    if (_columnAlignments[i] != column.Alignment)
                    {
                        layoutChanged = true;
                        _columnAlignments[i] = column.Alignment;
                    }
                    if (_columnWidths[i] != column.ActualWidth)
                    {
                        layoutChanged = true;
                        _columnWidths[i] = column.ActualWidth;
                    }
                }

                if (layoutChanged)
                {
                    // When the vertical scrollbar is visible or hidden, it still takes space. The
                    // footer then gets a right margin equal to the system scrollbar width so its
                    // columns line up with the main grid's; when the scrollbar is collapsed, the
                    // margin is removed.
                    var scrollViewer = GetTemplateChild("DG_ScrollViewer") as ScrollViewer;
                    if (scrollViewer != null)
                    {
                        if (scrollViewer.ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Visible ||
                            scrollViewer.ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Hidden)
                        {
                            footer.Margin = new Thickness(0, 0, SystemParameters.VerticalScrollBarWidth, 0);
                        }
                        else
                        {
                            footer.Margin = new Thickness(0, 0, 0, 0);
                        }
                    }

                    // Clears before rebuilding, so a FooterData count that fits neither branch
                    // below leaves the footer with no columns.
                    footer.Columns.Clear();

                    // Per-column mode: one footer column per main column, with the cached width
                    // and alignment. The footer's single item is the FooterData collection, so for
                    // i = 2 the path "[2].Value" reads FooterData[2].Value.
                    if (this.FooterData != null && this.FooterData.Count == Columns.Count)
                    {
                        for (int i = 0; i < _columnWidths.Count; i++)
                        {
                            // Items that are neither text nor content get an empty footer column.
                            if (this.FooterData[i] is DataGridFooterItemText)
                            {
                                footer.Columns.Add(new DataGridTextColumn()
                                {
                                    Alignment = _columnAlignments[i],
                                    Width = _columnWidths[i],
                                    Binding = new System.Windows.Data.Binding(String.Format("[{0}].Value", i))
                                });
                            }
                            else if (this.FooterData[i] is DataGridFooterItemContent)
                            {
                                footer.Columns.Add(new DataGridContentColumn()
                                {
                                    Alignment = _columnAlignments[i],
                                    Width = _columnWidths[i],
                                    Binding = new System.Windows.Data.Binding(String.Format("[{0}].Value", i)),
                                });
                            }
                            else
                            {
                                footer.Columns.Add(new DataGridTextColumn()
                                {
                                    Alignment = _columnAlignments[i],
                                    Width = _columnWidths[i],
                                });
                            }
                        }

                        // Copies each main column's display order onto the footer column built at
                        // the same index, so footer cells stay under reordered columns.
                        for (int i = 0; i < footer.Columns.Count; i++)
                        {
                            footer.Columns[i].DisplayIndex = this.Columns[i].DisplayIndex;
                        }
                    }
                    else if (this.FooterData != null && this.FooterData.Count == 1)
                    {
                        // Single-item mode, used only when the counts differ: one right-aligned
                        // star-width column spans the whole footer and binds to
                        // FooterData[0].Value. When the main grid also has exactly one column, the
                        // per-column branch above is taken instead. An item that is neither text
                        // nor content adds no column.
                        if (this.FooterData[0] is DataGridFooterItemText)
                        {
                            footer.Columns.Add(new DataGridTextColumn()
                            {
                                Alignment = DataGridColumnAlignment.Right,
                                Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                                Binding = new System.Windows.Data.Binding("[0].Value")
                            });
                        }
                        else if (this.FooterData[0] is DataGridFooterItemContent)
                        {
                            footer.Columns.Add(new DataGridContentColumn()
                            {
                                Alignment = DataGridColumnAlignment.Right,
                                Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                                Binding = new System.Windows.Data.Binding("[0].Value")
                            });
                        }
                    }
                }
            }
        }
    }
}
