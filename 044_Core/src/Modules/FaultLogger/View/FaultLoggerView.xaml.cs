/*
 * A WPF view that shows fault log entries in a grid. Its rows come from the "SourceData"
 * CollectionViewSource resource, which the Data property reads and replaces. Selected rows can be
 * copied to the clipboard as tab-separated text, either from the context menu or through a routed
 * copy command. Clicks on the time, fault, description and aux-code headers reorder the bound
 * collection in place instead of using the grid's own sorting. A per-row button passes a uint from
 * its DataContext to the ActionFlogDataShow callback.
 */
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.BaseClass;
using Core.Lib.OperatingSystem;
using Core.Modules.ParameterBrowser;
using Core.UserControls;
using Core.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Core.Modules.FaultLogger.View
{
    /// <summary>
    /// Interaction logic for FaultLoggerView.xaml
    /// </summary>
    public partial class FaultLoggerView : ViewControl, IViewWithClosing
    {
        public delegate void FlogDataShow(uint val);

        /// <summary>
        /// Callback for the row button handler; the owner assigns it, and it receives the button's
        /// DataContext as a uint.
        /// </summary>
        public FlogDataShow ActionFlogDataShow;
        private LocalizationProvider loc;
        private readonly IClipboardManager clipboardManager;
        /// <summary>
        /// Direction flag shared by every sortable column. It flips on each sort that actually
        /// reorders the rows, so one toggle spans all columns.
        /// </summary>
        private bool ascending = true;

        public FaultLoggerView(IClipboardManager clipboardManager)
        {
            InitializeComponent();
            this.clipboardManager = clipboardManager;
        }

        /// <summary>
        /// The dataGrid_Sorting handler only works when the value assigned here is an
        /// ObservableCollection of FaultLogMessage; for any other source it leaves the rows alone.
        /// </summary>
        public object Data { get { return ((CollectionViewSource)FindResource("SourceData")).Source; } set { ((CollectionViewSource)FindResource("SourceData")).Source = value; } }

        public System.Windows.Controls.Control WindowContent { get { return this; } }

        object IView.DataContext { get { return DataContext; } set { DataContext = value; } }

        /// <summary>
        /// Resets column headers if languages need to be changed etc...
        /// </summary>
        private void ResetHeaders()
        {
            // Reapplies the "FaultLoggerGrid" style from the application resources to every column
            // header; it runs after each grid size change.
            foreach (DataGridColumn col in headerGrid.Columns)
            {
                col.HeaderStyle = (Style)Application.Current.Resources["FaultLoggerGrid"];
            }       
        }

        private void CopyToClipboard(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            CopyRowsToClipBoard();
        }

        private void MenuItem_Copy_Loaded(object sender, RoutedEventArgs e)
        {
            MenuItem_Copy.Header = InstanceContainer.Localization.GetTranslation(this, MenuItem_Copy.Tag.ToString());
            // The Copy item is enabled only while at least one row is selected; the header text is
            // looked up with the item's Tag as the translation key.
            MenuItem_Copy.IsEnabled = (headerGrid.SelectedItems.Count > 0);
        }

        /// <summary>
        /// Copies the selected rows to the clipboard
        /// </summary>
        private void CopyRowsToClipBoard()
        {
            StringBuilder st = new StringBuilder();

            // Each selected item is tried against the three FaultLogMessage subclasses in turn;
            // items of any other type add nothing.
            for (int i = 0; i < headerGrid.SelectedItems.Count; ++i)
            {
                FaultLogMessage p = headerGrid.SelectedItems[i] as FaultLogMessageACSX80;
                if (p == null)
                {
                    p = headerGrid.SelectedItems[i] as FaultLogMessageACS800;
                }
                if (p == null)
                {
                    p = headerGrid.SelectedItems[i] as FaultLogMessageGarrotro;
                }

                if (p != null)
                {
                    // Rows after the first get a leading newline, and every row also ends with
                    // one, so copied rows are separated by a blank line.
                    if (i > 0)
                    {
                        st.Append(Environment.NewLine);
                    }
                    // Device
                    if (!string.IsNullOrEmpty(p.Drive))
                    {
                        st.Append(p.Drive);
                    }
                    // Empty fields are left out together with their tab, so columns in the pasted
                    // text may not line up between rows.
                    if (!string.IsNullOrEmpty(p.Time))
                    {
                        st.Append('\t');
                        st.Append(p.Time);
                    }
                    if (!string.IsNullOrEmpty(p.Fault))
                    {
                        st.Append('\t');
                        st.Append(p.Fault);
                    }
                    if (!string.IsNullOrEmpty(p.Description))
                    {
                        st.Append('\t');
                        st.Append(p.Description);
                    }
                    if (!string.IsNullOrEmpty(p.AuxCode))
                    {
                        st.Append('\t');
                        st.Append(p.AuxCode);
                    }
                    if (!string.IsNullOrEmpty(p.AuxCodeInfo))
                    {
                        st.Append('\t');
                        st.Append(p.AuxCodeInfo);
                    }
                    // Data vector
                    if (!string.IsNullOrEmpty(p.Extra))
                    {
                        st.Append(Environment.NewLine);
                        st.Append(p.Extra);
                    }
                    st.Append(Environment.NewLine);
                }
            }

            clipboardManager.PutToClipBoard(st.ToString());
        }

        private void TitleCopyButtonClicked(object sender, RoutedEventArgs e)
        {
            uint pointer;
            Button button = sender as Button;
            if (button != null && button.DataContext != null)
            {
                // The unboxing cast requires the DataContext to be a boxed uint.
                pointer = (uint)button.DataContext;
                ActionFlogDataShow(pointer);
            }
        }

        private void dataGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResetHeaders();
        }

        private void dataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            var column = e.Column as ExtDataGridColumn;
            ObservableCollection<FaultLogMessage> data;
            List<FaultLogMessage> temp;
            List<FaultLogMessage> keep;
            bool unchanged;
            int index;

            // Columns that are not ExtDataGridColumn return without setting Handled, so the
            // DataGrid applies its default sort to them.
            if (column == null)
            {
                return;
            }

            // Sort dates in correct order
            const string fileDateFormat = @"yy-MM-dd HH:mm:ss";
            data = Data as ObservableCollection<FaultLogMessage>;

            if (data == null)
            {
                return;
            }

            // Working copy of the rows. Each pass below moves one chosen element from keep into
            // temp until keep is empty.
            keep = new List<FaultLogMessage>();
            for (var i = 0; i < data.Count; i++)
            {
                keep.Add(data[i]);
            }

            temp = new List<FaultLogMessage>();
            index = 0;
            unchanged = false;

            if (column.ColumnName == "FaultLogger_Time")
            {
                // Selection pass that picks the latest parsable time, so temp is ordered newest
                // first. For times "24-01-02 10:00:00", "24-01-03 08:00:00" and "24-01-01
                // 12:00:00", temp becomes 01-03, 01-02, 01-01.
                while (keep.Count > 0)
                {
                    try
                    {
                        DateTime latest;
                        if (!DateTime.TryParseExact((string)keep[0].Time, fileDateFormat, null, System.Globalization.DateTimeStyles.None,
                                    out latest))
                        {
                            // A first element whose time does not parse is moved as is, keeping
                            // its position relative to the scan.
                            temp.Add(keep[0]);
                            keep.RemoveAt(0);
                            continue;
                        }

                        index = 0;
                        for (int n = 1; n < keep.Count; n++)
                        {
                            DateTime date;
                            if (!DateTime.TryParseExact((string)keep[n].Time, fileDateFormat, null, System.Globalization.DateTimeStyles.None,
                                        out date))
                            {
                                // An unparsable time found during the scan is taken next, even if
                                // a later date was already recorded, and the scan stops there.
                                index = n;
                                break;
                            }
                            if (date > latest)
                            {
                                latest = date;
                                index = n;
                            }
                        }

                        temp.Add(keep[index]);
                        keep.RemoveAt(index);
                    }
                    catch (Exception ex)
                    {
                        Core.Lib.BaseClass.Logger.Instance.Error(ex.ToString());
                        break;
                    }
                }
                // If the first and last times are equal, or there are no rows, no reordering is
                // applied and the direction does not flip.
                unchanged = temp.Count == 0 || temp[0].Time == temp[temp.Count - 1].Time;
            }
            else if (column.ColumnName == "Fault")
            {
                // Picks the smallest Fault on each pass using culture-sensitive string.Compare, so
                // temp ends up ascending. Because the comparison is strict, equal values keep
                // their original order.
                while (keep.Count > 0)
                {
                    index = 0;
                    for (var n = 1; n < keep.Count; n++)
                    {
                        if (string.Compare(keep[n].Fault, keep[index].Fault) < 0)
                        {
                            index = n;
                        }
                    }
                    temp.Add(keep[index]);
                    keep.RemoveAt(index);
                }
                unchanged = temp.Count == 0 || temp[0].Fault == temp[temp.Count - 1].Fault;
            }
            else if (column.ColumnName == "FaultLogger_Description")
            {
                // Same ascending selection as the Fault branch, applied to Description.
                while (keep.Count > 0)
                {
                    index = 0;
                    for (var n = 1; n < keep.Count; n++)
                    {
                        if (string.Compare(keep[n].Description, keep[index].Description) < 0)
                        {
                            index = n;
                        }
                    }
                    temp.Add(keep[index]);
                    keep.RemoveAt(index);
                }
                unchanged = temp.Count == 0 || temp[0].Description == temp[temp.Count - 1].Description;
            }
            else if (column.ColumnName == "FaultLogger_AuxCode")
            {
                // Same ascending selection applied to AuxCode. Any other column name leaves temp
                // empty, so nothing is reordered.
                while (keep.Count > 0)
                {
                    index = 0;
                    for (var n = 1; n < keep.Count; n++)
                    {
                        if (string.Compare(keep[n].AuxCode, keep[index].AuxCode) < 0)
                        {
                            index = n;
                        }
                    }
                    temp.Add(keep[index]);
                    keep.RemoveAt(index);
                }
                unchanged = temp.Count == 0 || temp[0].AuxCode == temp[temp.Count - 1].AuxCode;
            }

            if (!unchanged && temp.Count > 0)
            {
                // Clear old data and add the new one
                data.Clear();

                //Ascending in default, Descending is a second click 
                ascending = !ascending;

                while (temp.Count > 0)
                {
                    if (ascending)
                    {
                        data.Add(temp[0]);
                        temp.RemoveAt(0);
                    }
                    else
                    {
                        data.Add(temp[temp.Count - 1]);
                        temp.RemoveAt(temp.Count - 1);
                    }
                }
            }

            // Marked handled for every ExtDataGridColumn, including unsorted names and unchanged
            // data, so the grid never applies its own sort on top.
            e.Handled = true;
        }

        private void MenuItem_Copy_Click(object sender, RoutedEventArgs e)
        {
            CopyRowsToClipBoard();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Cleanup is handed to Clean when the control unloads.
            Clean();
        }
    }
}
