/*
 * A final report page that lists GlobalProperties.LogInfoList grouped by Status, lets the user
 * sort by clicking a column header, and exports the log to a CSV file. The constructor sets up
 * localization, resets GlobalProperties.IsDisplayLog, allows column reordering and binds the log
 * through GetLogInformation. SortClick keeps the Status grouping but replaces the sort order.
 * BtnCSV_Click writes the log list itself, so the export does not follow the on-screen sorting.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Localization;
using ParameterConverter.Common;
using System.ComponentModel;
using System.Windows.Data;
using Core.Lib.Utils;
using ParameterConverter.Model;
using ParameterConverter.ViewModel;
using System.Windows.Documents;
using Microsoft.Win32;


namespace ParameterConverter.View
{
    /// <summary>
    /// Interaction logic for WizardFinish.xaml
    /// </summary>
    public partial class DravevioWizardFinish : UserControl
    {
        /// <summary>
        /// Header that currently carries the sort arrow, and its adorner; both are null until the
        /// first header click.
        /// </summary>
        GridViewColumnHeader _CurSortCol = null;
        SortAdorner _CurAdorner = null;
        /// <summary>
        /// Member variable for the mulliti-lingual option.
        /// </summary> 
        LocalizationProvider loc;
        public bool csvFileRequired;

        /// <summary>
        /// Constructor for the 'DravevioWizardFinish' class.
        /// </summary>
        public DravevioWizardFinish()
        {
            InitializeComponent();
            loc = (LocalizationProvider)this.FindResource("loc");
            loc.Initialize(FactoryInstanceContainer.EventAggregator, this);
            GlobalProperties.IsDisplayLog = false;
            myGridView.AllowsColumnReorder = true;
            GetLogInformation();
        }

        /// <summary>
        /// Returns the Key for the 'Report' page.
        /// </summary>
        public static string KeyText
        {
            get
            {
                return "Report";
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
                return Title.Content.ToString();
            }
            set
            {
                Title.Content = value;
            }
        }

        /// <summary>
        /// This method reads the log list
        /// </summary>
        public void GetLogInformation()
        {           

            // With an empty log, lstData gets no ItemsSource and shows nothing.
            if (ParameterConverter.Common.GlobalProperties.LogInfoList.Count > 0)
            {
                // The default view is shared by everything bound to this same list instance, so
                // the descriptions added below build up if this method runs more than once for the
                // same list.
                ICollectionView view = CollectionViewSource.GetDefaultView(ParameterConverter.Common.GlobalProperties.LogInfoList);
                view.GroupDescriptions.Add(new PropertyGroupDescription("Status"));
                view.SortDescriptions.Add(new SortDescription("Status", ListSortDirection.Ascending));
                // Status comes first so each Status group forms one block; within a group, rows
                // are ordered by GroupIndexSourceDrive.
                view.SortDescriptions.Add(new SortDescription("GroupIndexSourceDrive", ListSortDirection.Ascending));
                lstData.ItemsSource = view;
            }
        }

        /// <summary>
        /// To sort the log list
        /// </summary>
        private void SortClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader column = sender as GridViewColumnHeader;
            string sortBy = column.Tag as string;
            if (_CurSortCol != null)
            {
                AdornerLayer.GetAdornerLayer(_CurSortCol).Remove(_CurAdorner);
            }
            // Sorts are cleared on every click, so the first header click already replaces the
            // Status and GroupIndexSourceDrive ordering. The Status grouping stays because
            // GroupDescriptions are left alone.
            lstData.Items.SortDescriptions.Clear();
            ListSortDirection newDir = ListSortDirection.Ascending;
            // Clicking the column already sorted ascending switches it to descending; every other
            // click sorts ascending.
            if (_CurSortCol == column && _CurAdorner.Direction == newDir)
                newDir = ListSortDirection.Descending;

            _CurSortCol = column;
            _CurAdorner = new SortAdorner(_CurSortCol, newDir);
            AdornerLayer.GetAdornerLayer(_CurSortCol).Add(_CurAdorner);
            lstData.Items.SortDescriptions.Add(new SortDescription(sortBy, newDir));
        }

        /// <summary>
        /// To generate a log list into a *.csv format file
        /// </summary>
        private void BtnCSV_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sFileDialog = new SaveFileDialog();
            sFileDialog.Filter = "*.csv|*.csv";
            sFileDialog.FileName = "Conversion_log";
            sFileDialog.DefaultExt = "*.csv|*.csv";
            bool? result = sFileDialog.ShowDialog();

            string fileName = sFileDialog.FileName;
            // ShowDialog returns true only when the user confirms a file name; cancelling returns
            // false and nothing is written.
            if (result == true && fileName != null)
            {
                // The whole LogInfoList is written in its stored order, whatever sorting is shown
                // on screen.
                ParameterConverter.Common.ReportGenerator.CreateCSVFromGenericList<LogInfo>(ParameterConverter.Common.GlobalProperties.LogInfoList, fileName);
            }
        }
    }
}
