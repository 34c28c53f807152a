/*
 * Shows the parameters of one group in a ListView and lets the user edit them. GetParameterData
 * filters GlobalProperties.ParameterDataSession by group id and binds a sorted view of the result
 * to lstParView. Clicking a column header re-sorts the list and moves a SortAdorner arrow onto
 * that header. The restore buttons read the selected row's key from column 0, look up the matching
 * WizardParameterInfo for CurrentGroupId, and write a value into that row's column-2 combo box or
 * text box, which ListViewHelper finds in the cell template. CurrentGroupId has to match the group
 * passed to GetParameterData, or the restore lookups find nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParameterConverter.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

using Core.Lib.Utils;
using Core.Lib.Localization;
using ParameterConverter.Common;
using System.Globalization;
using ParameterConverter.ViewModel;
using ParserLib;
using Core.Lib.BaseClass;
using ParameterConverter.Common.Logger;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace ParameterConverter.View
{
    public partial class ParameterFrame : UserControl
    {
        //Column header for sorting parameters.
        GridViewColumnHeader _CurSortCol = null;
        /// <summary>
        /// Paired with _CurSortCol. Both stay null until the first header click, and afterwards
        /// they always refer to the header currently showing an arrow and to that arrow.
        /// </summary>
        SortAdorner _CurAdorner = null;

        /// <summary>
        /// Holds the SetValue text of the last row restored by Restore800_Click, in the text form
        /// used by the parse.
        /// </summary>
        private string Value800 = string.Empty;
        private int CurrentGroupId1 = 0;
        /// <summary>
        /// The restore handlers filter WizardParameterData on this id. It is separate from the
        /// groupId argument of GetParameterData, so callers set both to the same group.
        /// </summary>
        public int CurrentGroupId
        {
            get
            {
                return CurrentGroupId1;
            }
            set
            {
                CurrentGroupId1 = value;
            }
        }
        /// <summary>
        /// The localization provider
        /// </summary>
        private LocalizationProvider loc = null;

        /// <summary>
        /// Parameter Frame
        /// </summary>
        public ParameterFrame()
        {
            InitializeComponent();
            // FindResource throws if no resource keyed "loc" is reachable, so construction fails
            // instead of leaving loc null.
            loc = (LocalizationProvider)this.FindResource("loc");
            loc.Initialize(FactoryInstanceContainer.EventAggregator, this);
            // Bindings in the XAML resolve against the control itself.
            DataContext = this;
        }

        public void GetParameterData(int groupId)
        {
            // With an empty session nothing is changed, so the list keeps whatever group and
            // visibility it showed before.
            if (GlobalProperties.ParameterDataSession.Count > 0)
            {
                // FindAll builds a new list on each call, so GetDefaultView returns a fresh view
                // and sort descriptions from earlier calls do not pile up.
                ICollectionView groupCollection = CollectionViewSource.GetDefaultView(GlobalProperties.ParameterDataSession.FindAll(x=>x.GroupId == groupId));

                if (groupCollection.IsEmpty)
                {
                    // A group with no parameters hides the list and shows the notice label
                    // instead.
                    lstParView.Visibility = Visibility.Hidden;
                    NotifyLabel.Visibility = Visibility.Visible;
                }
                else
                {
                    lstParView.Visibility = Visibility.Visible;
                    NotifyLabel.Visibility = Visibility.Hidden;
                    // Rows start in ascending order of their destination group.index text until a
                    // header is clicked.
                    groupCollection.SortDescriptions.Add(new SortDescription("GroupIndexDestinationDrive", ListSortDirection.Ascending));
                    lstParView.ItemsSource = groupCollection;
                }
            }
        }

        /// <summary>
        /// Handles sorting parameters based on conditions.
        /// </summary>
        private void SortClick(object sender, RoutedEventArgs e)
        {
            // Each sortable header stores, in its Tag, the name of the property to sort on.
            GridViewColumnHeader column = (sender as GridViewColumnHeader);
            string sortBy = column.Tag as string;
            if (_CurSortCol != null)
            {
                // The old arrow is removed before a new one is added, so only one header ever
                // shows an arrow.
                AdornerLayer.GetAdornerLayer(_CurSortCol).Remove(_CurAdorner);
            }
            // Clearing drops the earlier sort, including the initial one, so only the clicked
            // column decides the order.
            lstParView.Items.SortDescriptions.Clear();

            ListSortDirection newDir = ListSortDirection.Ascending;
            // The direction toggles only on a repeat click of the same header while it is
            // ascending. For example, a first click on Value gives ascending, a second gives
            // descending, and a third gives ascending again. A click on any other header always
            // starts ascending.
            if (_CurSortCol == column && _CurAdorner.Direction == newDir)
                newDir = ListSortDirection.Descending;

            _CurSortCol = column;
            _CurAdorner = new SortAdorner(_CurSortCol, newDir);
            AdornerLayer.GetAdornerLayer(_CurSortCol).Add(_CurAdorner);
            lstParView.Items.SortDescriptions.Add(new SortDescription(sortBy, newDir));
        }
        
        /// <summary>
        ///Handles 880 Restore button click
        /// </summary>
        private void Restore880_Click(object sender, RoutedEventArgs e)
        {
            // Finds the row by the text in its parameter cell plus the current group. With
            // nothing selected (SelectedIndex -1) there is no row, so nothing is restored.
            if (lstParView.SelectedIndex < 0)
                return;
            // The text of the column-0 TextBlock is the row's key, compared with
            // GroupIndexDestinationDrive together with the current group.
            var groupInfo = ((TextBlock)ListViewHelper.GetElementFromCellTemplate(lstParView, 0, lstParView.SelectedIndex, "TxtGroupInfo")).Text;
            WizardParameterInfo result = GlobalProperties.WizardParameterData.Find(x => x.GroupIndexDestinationDrive == groupInfo && x.GroupId == CurrentGroupId1);
            if(result != null)
            {
                // List parameters are restored by selecting the ValueListItem whose Name equals
                // the destination value. Other parameters get the text written straight into the
                // edit box.
                if (result.IsList)
                {
                    try
                    {
                        ((ComboBox)ListViewHelper.GetElementFromCellTemplate(lstParView, 2, lstParView.SelectedIndex, "comboBox")).SelectedValue = result.ValueList.Find(x => x.Name.Equals(result.ValueDestinationDrive));
                    }
                    catch
                    {
                        // Each handler branch logs its own PC2xx code, so the log shows which
                        // restore path failed to reach its control.
                        DefaultLogger.Log.LogError("PC201:Unable to fetch data from Visual tree elements ");
                    }
                }
                else
                {
                    try
                    {
                        ((TextBox)ListViewHelper.GetElementFromCellTemplate(lstParView, 2, lstParView.SelectedIndex, "TxtValueEdit")).Text = result.ValueDestinationDrive;
                    }
                    catch
                    {
                        DefaultLogger.Log.LogError("PC202:Unable to fetch data from Visual tree elements ");
                    }
                }
            }
        }
        /// <summary>
        /// Handles restore default button click
        /// </summary>
        private void RestoreDefault_Click(object sender, RoutedEventArgs e)
        {
            // Same row lookup as the 880 restore.
            if (lstParView.SelectedIndex < 0)
                return;
            // Same lookup as Restore880_Click, but it writes DefaultValue instead of
            // ValueDestinationDrive.
            var groupInfo = ((TextBlock)ListViewHelper.GetElementFromCellTemplate(lstParView, 0, lstParView.SelectedIndex, "TxtGroupInfo")).Text;
            WizardParameterInfo result = GlobalProperties.WizardParameterData.Find(x => x.GroupIndexDestinationDrive == groupInfo && x.GroupId == CurrentGroupId1);
            if (result != null)
            {
                if (result.IsList)
                {
                    try
                    {
                        ((ComboBox)ListViewHelper.GetElementFromCellTemplate(lstParView, 2, lstParView.SelectedIndex, "comboBox")).SelectedValue = result.ValueList.Find(x => x.Name.Equals(result.DefaultValue));
                    }
                    catch
                    {
                        DefaultLogger.Log.LogError("PC203:Unable to fetch data from Visual tree elements ");
                    }

                }
                else
                {
                    try
                    {
                        ((TextBox)ListViewHelper.GetElementFromCellTemplate(lstParView, 2, lstParView.SelectedIndex, "TxtValueEdit")).Text = result.DefaultValue;
                    }
                    catch
                    {
                        DefaultLogger.Log.LogError("PC204:Unable to fetch data from Visual tree elements ");
                    }
                }
            }
        }
        /// <summary>
        /// Handles 800 Restore button click
        /// </summary>
        private void Restore800_Click(object sender, RoutedEventArgs e)
        {
            if (lstParView.SelectedIndex < 0)
                return;
            var groupInfo = ((TextBlock)ListViewHelper.GetElementFromCellTemplate(lstParView, 0, lstParView.SelectedIndex, "TxtGroupInfo")).Text;
            WizardParameterInfo wizardParInfo = GlobalProperties.WizardParameterData.Find(x => x.GroupIndexDestinationDrive == groupInfo && x.GroupId == CurrentGroupId1);
            if(wizardParInfo != null)
            {
                // SetValue is kept as text. For list parameters it is parsed as an invariant uint
                // and matched on ValueListItem.Value, so "3" selects the entry whose Value is 3. A
                // non-numeric or empty SetValue throws inside the try and is logged as PC205.
                Value800 = wizardParInfo.SetValue;
                if (wizardParInfo.IsList)
                {
                    try
                    {
                        ((ComboBox)ListViewHelper.GetElementFromCellTemplate(lstParView, 2, lstParView.SelectedIndex, "comboBox")).SelectedValue = wizardParInfo.ValueList.Find(x => x.Value == uint.Parse(Value800, CultureInfo.InvariantCulture));
                    }
                    catch
                    {
                        DefaultLogger.Log.LogError("PC205:Unable to fetch data from Visual tree elements ");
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
                        DefaultLogger.Log.LogError("PC206:Unable to fetch data from Visual tree elements ");
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when ComboBox Selected Index Changed
        /// </summary>
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Copies the chosen list entry's numeric value into the hidden text box of the
                // row holding the combo box, which keeps the edited value in TxtValueEdit for list
                // parameters too.
                ValueListItem combo = (ValueListItem)(sender as ComboBox).SelectedItem;
                // ContainerFromElement climbs from the combo box to its ListViewItem, and
                // IndexFromContainer turns that into a row number. If no row is found the index is
                // -1, GetElementFromCellTemplate throws, and the catch logs PC207. The same
                // happens when SelectedItem is null.
                int rowIndex = lstParView.ItemContainerGenerator.IndexFromContainer(ItemsControl.ContainerFromElement(lstParView, (DependencyObject)sender));
                ((TextBox)ListViewHelper.GetElementFromCellTemplate(lstParView, 2, rowIndex, "TxtValueEdit")).Text = combo.Value.ToString();
            }
            catch
            {
                DefaultLogger.Log.LogError("PC207:Unable to fetch data from Visual tree elements ");
            }
        }
    }
}
