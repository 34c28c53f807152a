/*
 * A wizard page that lists the available parameter groups so the user can select them. The
 * constructor turns each row of ConversionController.GroupList into a GroupList object, reading
 * its columns by caption. It stores a localized name (falling back to the raw name) and a numeric
 * id, then binds the objects through a view grouped and sorted by name. UILocalization builds the
 * translation key and returns an empty string when the lookup throws. The header and select-all
 * check boxes select or unselect every row in lv.
 */
using Core.Lib.Utils;
using Core.Lib.Localization;
using ParameterConverter.Common.Logger;
using ParameterConverter.ViewModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ParameterConverter.View
{
    /// <summary>
    /// Interaction logic for WizardGroupSelect.xaml
    /// </summary>
    public partial class WizardGroupSelect : UserControl
    {
        /// <summary>
        /// Member variable for the mulliti-lingual option.
        /// </summary>
        LocalizationProvider loc;
        /// <summary>
        /// One field reused for every row. int.TryParse writes 0 on failure, so a non-numeric GID
        /// gives GroupId 0.
        /// </summary>
        int _groupId = 0;

        /// <summary>
        /// Constructor for the 'WizardGroupSelect' class.
        /// </summary>
        public WizardGroupSelect()
        {
            InitializeComponent();
            loc = (LocalizationProvider)this.FindResource("loc");
            loc.Initialize(FactoryInstanceContainer.EventAggregator, this);
            List<GroupList> _lstGroup = new List<GroupList>();
            DataTable dt = ConversionController.GroupList;
            // Without rows the list stays empty, and lv keeps its XAML view and no ItemsSource.
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    GroupList obj = new GroupList();
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // Columns are matched by Caption. Other captions are ignored, and a row
                        // without a GID column keeps GroupId 0.
                        switch (dc.Caption)
                        {
                            case "GroupName":
                                // Spaces are removed to form the key, so "Motor Control" is looked
                                // up as "/ParameterConverter/View/GroupSelect/Group/MotorControl".
                                obj.GroupName = UILocalization("Group/" + dr[dc].ToString().Replace(" ", string.Empty));
                                // An empty or null translation, including the empty string
                                // returned when the lookup throws, falls back to the raw name from
                                // the table.
                                if (string.IsNullOrEmpty(obj.GroupName))
                                    obj.GroupName = dr[dc].ToString();
                                break;
                            case "GID":
                                int.TryParse(dr[dc].ToString(), out _groupId);
                                obj.GroupId = _groupId;
                                break;
                        }
                    }
                    _lstGroup.Add(obj);
                }
            }
            if (_lstGroup.Count > 0)
            {
                ICollectionView view = CollectionViewSource.GetDefaultView(_lstGroup);
                // Rows with the same display name fall under one group header, and the ascending
                // sort orders the groups by that name.
                view.GroupDescriptions.Add(new PropertyGroupDescription("GroupName"));
                view.SortDescriptions.Add(new SortDescription("GroupName", ListSortDirection.Ascending));
                // The "gridView" layout from lv's resources is applied only when there is at least
                // one group to show.
                lv.View = lv.FindResource("gridView") as ViewBase;
                lv.ItemsSource = view;
            }
        }

        /// <summary>
        /// To convert the string to localized language. 
        /// </summary>
        public static string UILocalization(string text)
        {
            string sResult = string.Empty;
            try
            {
                // The key is appended to a fixed path prefix. Any exception from the lookup is
                // logged, and the method returns an empty string.
                sResult = FactoryInstanceContainer.Localization.GetTranslation("/ParameterConverter/View/GroupSelect/" + text);
            }
            catch
            {
                DefaultLogger.Log.LogError("PC217:Localization Error in WizardGroup");
            }
            return sResult;
        }

        /// <summary>
        /// Returns the Key for the 'Wizard' page.
        /// </summary>
        public static string KeyText
        {
            get
            {
                return "Parameter Groups";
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
        /// To select all the available groups
        /// </summary>
        private void CbHeader_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the header box selects every row currently in lv.
            lv.SelectAll();
        }

        /// <summary>
        /// Unchecking the header box leaves the current selection as it is.
        /// </summary>
        private void CbHeader_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void ChkSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            lv.UnselectAll();
        }

        private void ChkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            lv.SelectAll();
        }
    }

    /// <summary>
    /// Available group details
    /// </summary>
    public class GroupList
    {
        /// <summary>
        /// Holds the display name after localization, not necessarily the raw name from the table.
        /// </summary>
        public string GroupName
        { get; set; }

        /// <summary>
        /// Parsed from the GID column, or 0 when that value is missing or non-numeric.
        /// </summary>
        public int GroupId
        { get; set; }
    }
}
