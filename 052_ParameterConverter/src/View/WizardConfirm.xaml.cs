/*
 * A wizard page that shows the parameter session in an editable list, grouped and sorted by
 * GroupName, and writes the edited rows back to the session. Data copies
 * GlobalProperties.ParameterDataSession into a reused list, and the constructor binds lstParView
 * to the default collection view of that list. UpdateSession reads the rows back in display order,
 * rebuilds the session from them, and attaches each row's value list from
 * GlobalProperties.WizardParameterData, matched on GroupIndexDestinationDrive. The three restore
 * handlers and comboBox_SelectionChanged find cell controls by column index and template element
 * name through ListViewHelper, so they rely on the row layout: TxtGroupInfo in column 0, and
 * comboBox and TxtValueEdit in column 2. SortClick replaces the view's sort with one on the
 * clicked header's Tag.
 */
using System;
using System.Collections.Generic;
using Model = ParameterConverter.Model;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Localization;
using Core.Lib.BaseClass;
using Core.Lib.Utils;
using ParameterConverter.Common;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Documents;
using System.Globalization;

namespace ParameterConverter.View
{
    /// <summary>
    /// Interaction logic for WizardConfirm.xaml
    /// </summary>
    public partial class WizardConfirm : UserControl
    {
        /// <summary>
        /// Header that currently carries the sort arrow, and the adorner drawn on it. Both are null
        /// until the first SortClick and are then set together, so SortClick can remove the old
        /// arrow and decide the next direction.
        /// </summary>
        GridViewColumnHeader _CurSortCol = null;
        SortAdorner _CurAdorner = null;
        readonly Random random = new Random();
        /// <summary>
        /// Holds the SetValue read by the most recent Restore800_Click; only that handler reads it.
        /// </summary>
        private string Value800;
        private string CurrentGroup;
        public string CurrentGroup1
        {
            get { return CurrentGroup; }
            set { CurrentGroup = value; }
        }
        /// <summary>
        /// Member variable for the mulliti-lingual option.
        /// </summary>
        LocalizationProvider loc;
        /// <summary>
        /// Backing list returned by Data. Because the same instance is returned on every read, the
        /// default collection view built in the constructor stays attached to it. List&lt;T&gt;
        /// raises no change notifications, so a refill shows in the view only after the view is
        /// refreshed or rebound.
        /// </summary>
        private List<Model.WizardParameterInfo> tmp = new List<Model.WizardParameterInfo>();

        /// <summary>
        /// Constructor for the 'WizardConfirm' class.
        /// </summary>
        public WizardConfirm()
        {
            InitializeComponent();
            // The "loc" resource is defined in the XAML and is initialized with the shared event
            // aggregator and this control.
            loc = (LocalizationProvider)FindResource("loc");
            loc.Initialize(FactoryInstanceContainer.EventAggregator, this);


            // Bindings in the XAML resolve against this control's own properties, such as Data.
            this.DataContext = this;
            // Reading Data here fills the backing list from the session as it is at construction
            // time. Rows with equal GroupName share one group header, and the sort on the same
            // property keeps the groups in alphabetical order.
            ICollectionView view = CollectionViewSource.GetDefaultView(Data);
            view.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
            view.SortDescriptions.Add(new SortDescription("GroupName", ListSortDirection.Ascending));
            // lstParView.Items now follows the view's grouping and sorting, and UpdateSession
            // reads rows in that order.
            lstParView.ItemsSource = view;
        }

        /// <summary>
        /// Returns the Key for the 'Wizard' page.
        /// </summary>
        public static string KeyText
        {
            get
            {
                return "Parameter Confirmation";
            }
        }

        /// <summary>
        /// Sets / Gets the header description.
        /// </summary>
        public string HeaderDescription
        {
            get
            {
                return Description.Text;
            }
            set
            {
                Description.Text = value;
            }
        }

        /// <summary>
        /// Sets / Gets the header title.
        /// </summary>
        public string HeaderTitle
        {
            get
            {
                // If Title.Content is null, ToString throws a NullReferenceException.
                return Title.Content.ToString();
            }
            set
            {
                Title.Content = value;
            }
        }

        public List<Model.WizardParameterInfo> Data
        {
            get
            {
                // Each read refills the same list from the session, giving a copy of the session's
                // entries as they are at that moment.
                tmp.Clear();
                tmp.AddRange(GlobalProperties.ParameterDataSession);
                return tmp;
            }
        }

        /// <summary>
        /// To update values when "Next" button is pressed
        /// </summary>
        public void UpdateSession()
        {
            // With an empty session nothing is rebuilt, even if the list still shows rows.
            if (ParameterConverter.Common.GlobalProperties.ParameterDataSession.Count > 0)
            {
                // Items are read in view order (GroupName, or the user's column sort), so the
                // session is rebuilt in the order shown on screen.
                ItemCollection items = lstParView.Items;
                // Clearing the session does not empty the list being iterated, because the rows
                // come from the view over the backing list, not from the session itself.
                ParameterConverter.Common.GlobalProperties.ParameterDataSession.Clear();
                if (items != null)
                    for (int i = 0; i <= items.Count - 1; i++)
                    {

                        // Only the fields assigned below are carried over from the displayed row;
                        // any other field keeps the value a new instance starts with.
                        Model.WizardParameterInfo Wpi = new Model.WizardParameterInfo();
                        Wpi.ParName = ((Model.WizardParameterInfo)items[i]).ParName;
                        Wpi.Unit = ((Model.WizardParameterInfo)items[i]).Unit;
                        Wpi.DefaultValue = ((Model.WizardParameterInfo)items[i]).DefaultValue;
                        Wpi.GroupIndex800 = ((Model.WizardParameterInfo)items[i]).GroupIndex800;
                        Wpi.GroupIndexDestinationDrive = ((Model.WizardParameterInfo)items[i]).GroupIndexDestinationDrive;
                        Wpi.SourceDriveParameterValue = ((Model.WizardParameterInfo)items[i]).SourceDriveParameterValue;
                        Wpi.ValueDestinationDrive = ((Model.WizardParameterInfo)items[i]).ValueDestinationDrive;
                        Wpi.GroupName = ((Model.WizardParameterInfo)items[i]).GroupName;
                        // The value list comes from the WizardParameterData entry with the same
                        // destination index. If that entry is missing, or its ValueList is null,
                        // the row gets no value list.
                        Model.WizardParameterInfo wpd = GlobalProperties.WizardParameterData.Find(x => x.GroupIndexDestinationDrive == Wpi.GroupIndexDestinationDrive);
                        // A new list holding the same items, so adding or removing items on this
                        // row does not change the list held by WizardParameterData.
                        Wpi.ValueList = (wpd != null && wpd.ValueList != null) ? new List<Core.Lib.BaseClass.ValueListItem>(wpd.ValueList) : null;
                        // IsList is set only when the matching entry is a list parameter and has a
                        // value list.
                        if (Wpi.ValueList != null && wpd.IsList)
                        {
                            Wpi.IsList = true;
                            // SelectValue is the value-list item whose numeric Value equals the
                            // source value parsed with the invariant culture; for example "3"
                            // selects the item with Value 3. If no item matches, Find returns
                            // null.
                            Wpi.SelectValue = Wpi.ValueList.Find(x => x.Value == uint.Parse(Wpi.SourceDriveParameterValue, CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            Wpi.IsList = false;
                        }
                        // Entries are appended in the loop's order, so session order matches the
                        // displayed row order.
                        ParameterConverter.Common.GlobalProperties.ParameterDataSession.Add(Wpi);

                    }
            }
        }

        /// <summary>
        /// On click of Restore 880 menu, it restores the 880/Destination drive paramter value field to the 880 product Parameter value. 
        /// </summary>
        private void Restore880_Click(object sender, RoutedEventArgs e)
        {

            // The parameter id is read from the TxtGroupInfo cell in column 0 of the selected row.
            // With no row selected, SelectedIndex is -1 and nothing is restored.
            if (lstParView.SelectedIndex < 0)
                return;
            // TxtGroupInfo holds the row's destination index, the key used to look up the row's
            // entry in WizardParameterData. If no entry matches, the handler does nothing.
            string groupInfo = ((TextBlock)ListViewHelper.GetElementFromCellTemplate(lstParView, 0, lstParView.SelectedIndex, "TxtGroupInfo")).Text;
            Model.WizardParameterInfo tempWpi = GlobalProperties.WizardParameterData.Find(x => x.GroupIndexDestinationDrive == groupInfo);
            if (tempWpi != null)
            {
                // List parameters are edited through the combo box in column 2, and all others
                // through the TxtValueEdit text box in the same column.
                if (tempWpi.IsList)
                {
                    // ValueDestinationDrive is compared with each item's Name, not its numeric
                    // Value. If nothing matches, null is assigned as the selected value. A missing
                    // cell element or a null ValueList throws inside the try and is only logged.
                    try
                    {
                        ((ComboBox)ListViewHelper.GetElementFromCellTemplate(lstParView, 2, lstParView.SelectedIndex, "comboBox")).SelectedValue =
                        tempWpi.ValueList.Find(x => x.Name.Equals(tempWpi.ValueDestinationDrive));
                    }
                    catch
                    {
                        Common.Logger.DefaultLogger.Log.LogError("PC210:Unable to fetch data from Visual tree elements ");
                    }
                }
                else
                {
                    try
                    {
                        ((TextBox)ListViewHelper.GetElementFromCellTemplate(lstParView, 2, lstParView.SelectedIndex, "TxtValueEdit")).Text = tempWpi.ValueDestinationDrive;
                    }
                    catch
                    {
                        Common.Logger.DefaultLogger.Log.LogError("PC211:Unable to fetch data from Visual tree elements ");
                    }
                }
            }

        }

        /// <summary>
        /// On click of Restore Default menu, it restores the 880/Destination drive paramter value field to the 880 Parameter's default value. 
        /// </summary>
        private void RestoreDefault_Click(object sender, RoutedEventArgs e)
        {
            if (lstParView.SelectedIndex < 0)
                return;
            // Same lookup as Restore880_Click, but the restored value is the entry's DefaultValue.
            string groupInfo = ((TextBlock)ListViewHelper.GetElementFromCellTemplate(lstParView, 0, lstParView.SelectedIndex, "TxtGroupInfo")).Text;
            Model.WizardParameterInfo tempWpi = GlobalProperties.WizardParameterData.Find(x => x.GroupIndexDestinationDrive == groupInfo);
            
            if (tempWpi != null)
            {
                if (tempWpi.IsList)
                {
                    // DefaultValue is matched against item Name, the same way Restore880_Click
                    // matches ValueDestinationDrive.
                    try
                    {
                        ((ComboBox)ListViewHelper.GetElementFromCellTemplate(lstParView, 2, lstParView.SelectedIndex, "comboBox")).SelectedValue =
                        tempWpi.ValueList.Find(x => x.Name.Equals(tempWpi.DefaultValue));
                    }
                    catch
                    {
                        Common.Logger.DefaultLogger.Log.LogError("PC212:Unable to fetch data from Visual tree elements ");
                    }
                }
                else
                {
                    try
                    {
                        ((TextBox)ListViewHelper.GetElementFromCellTemplate(lstParView, 2, lstParView.SelectedIndex, "TxtValueEdit")).Text = tempWpi.DefaultValue;
                    }
                    catch
                    {
                        Common.Logger.DefaultLogger.Log.LogError("PC213:Unable to fetch data from Visual tree elements ");
                    }
                }
            }
        }

        /// <summary>
        /// On click of Restore 800 menu, it restores the 880/Destination drive paramter value field to the 800 Parameter value. 
        /// </summary>
        private void Restore800_Click(object sender, RoutedEventArgs e)
        {
            if (lstParView.SelectedIndex < 0)
                return;
            string groupInfo = ((TextBlock)ListViewHelper.GetElementFromCellTemplate(lstParView, 0, lstParView.SelectedIndex, "TxtGroupInfo")).Text;
            Model.WizardParameterInfo tempWpi = GlobalProperties.WizardParameterData.Find(x => x.GroupIndexDestinationDrive == groupInfo);
            
            if (tempWpi != null)
            {
                // SetValue is used as a number for list parameters and as raw text otherwise.
                Value800 = tempWpi.SetValue;
                if (tempWpi.IsList)
                {
                    // SetValue is parsed as a uint and matched against each item's numeric Value,
                    // so "5" selects the item with Value 5. A parse failure is caught here and
                    // logged like a missing element.
                    try
                    {
                        ((ComboBox)ListViewHelper.GetElementFromCellTemplate(lstParView, 2, lstParView.SelectedIndex, "comboBox")).SelectedValue =
                        tempWpi.ValueList.Find(x => x.Value == uint.Parse(Value800, CultureInfo.InvariantCulture));
                    }
                    catch
                    {
                        Common.Logger.DefaultLogger.Log.LogError("PC214:Unable to fetch data from Visual tree elements ");
                    }
                }
                else
                {
                    try
                    {
                        ((TextBox)ListViewHelper.GetElementFromCellTemplate(lstParView, 2, lstParView.SelectedIndex, "TxtValueEdit")).Text = Value800;
                    }
                    catch
                    {
                        Common.Logger.DefaultLogger.Log.LogError("PC215:Unable to fetch data from Visual tree elements ");
                    }
                }
            }
        }

        /// <summary>
        /// To align the editable combobox selection with textbox 
        /// </summary>
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Any selection change, whether from the user or from code, copies the selected
                // item's numeric Value into the TxtValueEdit box of the same row. The row is found
                // by locating the combo box's DataContext in Items. If the selection becomes null,
                // reading Value throws and the error is only logged.
                ValueListItem valueList = (ValueListItem)((ComboBox)sender).SelectedItem;
                int rowIndex = lstParView.Items.IndexOf(((ComboBox)sender).DataContext);
                TextBox selectedText = (TextBox)ListViewHelper.GetElementFromCellTemplate(lstParView, 2, rowIndex, "TxtValueEdit");
                selectedText.Text = valueList.Value.ToString();
            }
            catch
            {
                Common.Logger.DefaultLogger.Log.LogError("PC216:Unable to fetch data from Visual tree elements ");
            }
        }

        private void SortClick(object sender, RoutedEventArgs e)
        {
            // Each sortable header's Tag holds the name of the property to sort by.
            GridViewColumnHeader column = sender as GridViewColumnHeader;
            string sortBy = column.Tag as string;
            // On the first click no sort exists to clear, so the constructor's GroupName sort
            // stays primary and the clicked column becomes a secondary sort. Later clicks clear
            // everything and leave only the clicked column.
            if (_CurSortCol != null)
            {
                AdornerLayer.GetAdornerLayer(_CurSortCol).Remove(_CurAdorner);
                lstParView.Items.SortDescriptions.Clear();
            }
            ListSortDirection newDir = ListSortDirection.Ascending;
            // Clicking the column already sorted ascending switches it to descending; any other
            // click, including a third click on the same column, sorts ascending. _CurAdorner is
            // non-null here because it is always set together with _CurSortCol.
            if (_CurSortCol == column && _CurAdorner.Direction == newDir)
                newDir = ListSortDirection.Descending;

            _CurSortCol = column;
            _CurAdorner = new SortAdorner(_CurSortCol, newDir);
            AdornerLayer.GetAdornerLayer(_CurSortCol).Add(_CurAdorner);
            lstParView.Items.SortDescriptions.Add(new SortDescription(sortBy, newDir));
        }
    }

}
