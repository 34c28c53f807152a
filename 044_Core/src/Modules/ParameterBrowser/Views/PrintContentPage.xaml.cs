/*
 * Holds the print options for a parameter print and provides the control that edits them. The
 * control gets a selection object in its constructor and shows two of its flags in checkboxes.
 * Checkbox changes and the parsed group list are then written back into that same object, so the
 * caller sees them through its own reference. Group numbers are read from a comma-separated text
 * box only when OnRefresh or RefreshHandler runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Core.Lib.Utils;

namespace Core.Modules.ParameterBrowser.Views
{
    public class PrintContentSelectionData
    {
        public bool PrintGroupPerPage { get; set; } = true;
        /// <summary>
        /// RefreshPrintGroups clears and refills this list in place rather than replacing it, so a
        /// reference taken earlier sees the latest groups.
        /// </summary>
        public List<int> PrintGroups { get; set; } = new List<int>();
        public bool PrintNotAtDefault { get; set; } = false;
        /// <summary>
        /// The setter is private, so within this code the flag changes only through
        /// SelectFaultLogger.
        /// </summary>
        public bool PrintFaultLogger { get; private set; }
        public bool PrintEventLogger { get; private set; }

        public void SelectFaultLogger(bool select) => PrintFaultLogger = select;

        public void SelectEventLogger(bool select) => PrintEventLogger = select;
    }

    /// <summary>
    /// Interaction logic for PrintContentPage.xaml
    /// </summary>
    public partial class ParamterBrowserPrintContent : UserControl
    {
        /// <summary>
        /// The caller's own object; the control writes its choices into it rather than into a copy.
        /// </summary>
        PrintContentSelectionData selectionData;
        public ParamterBrowserPrintContent(Object selectionData)
        {
            InitializeComponent();

            // The `as` cast yields null for any other type, and the checkboxes then keep their
            // markup defaults.
            this.selectionData = selectionData as PrintContentSelectionData;

            if (this.selectionData != null)
            {
                chkPrintNotAtDefault.IsChecked = this.selectionData.PrintNotAtDefault;
                chkPringGroupPerPage.IsChecked = this.selectionData.PrintGroupPerPage;
            }
            LoadTranslations();
        }

        /// <summary>
        /// Public entry point so the host can turn the current text into the group list, for
        /// example just before printing.
        /// </summary>
        public void OnRefresh()
        {
            RefreshPrintGroups();
        }

        private void RefreshHandler(object sender, RoutedEventArgs e)
        {
            RefreshPrintGroups();
        }

        private void LoadTranslations()
        {
            // Each label and tooltip is looked up by key through the shared localization service,
            // so the text follows the active language.
            chkPrintNotAtDefault.Content = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("IDS_NOT_AT_THE_DEFAULT_SETTING");
            chkPrintNotAtDefault.ToolTip = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("IDS_NOT_AT_THE_DEFAULT_SETTING_TOOLTIP");

            chkPringGroupPerPage.Content = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("IDS_PRINT_GROUPS_TOGATHER");
            chkPringGroupPerPage.ToolTip = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("IDS_PRINT_GROUPS_TOGATHER_TOOLTIP");

            lblGroupsToPrint.Content = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("IDS_GROUPS_TO_PRINT");
            txtGroupsToPrint.ToolTip = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("IDS_GROUPS_TO_PRINT_TOOLTIP");
        }

        /// <summary>
        /// Converts the text box into a list of distinct group numbers. For example, "3, 5,x,3,7"
        /// becomes [3, 5, 7] in first-seen order.
        /// </summary>
        private void RefreshPrintGroups()
        {
            string[] groups = new string[] { };
            int outInt = 0;
            string temp;

            string groupsString = (string)txtGroupsToPrint.Text;

            // The list is cleared on both paths, so an empty box means no groups rather than the
            // previous groups.
            if (!string.IsNullOrEmpty(groupsString))
            {
                selectionData.PrintGroups.Clear();
                groups = groupsString.Split(',');
            }
            else
            {
                selectionData.PrintGroups.Clear();
                return;
            }

            if (groups.Length == 0)
            {
                selectionData.PrintGroups.Clear();
                return;
            }

            // Each comma-separated piece is converted on its own, so one bad piece does not stop
            // the rest.
            foreach (var group in groups)
            {
                temp = group;
                try
                {
                    // Convert.ToInt32 accepts surrounding whitespace, so " 5" gives 5. It throws
                    // on "x", on an empty piece from ",," and on values outside the int range.
                    outInt = Convert.ToInt32(temp);
                }
                catch
                {
                    // Any piece that cannot be converted is skipped without notice.
                    continue;
                }
                // The Contains check drops repeats, so "3,3" adds 3 once.
                if (!selectionData.PrintGroups.Contains(outInt))
                {
                    selectionData.PrintGroups.Add(outInt);
                }
            }
        }

        /// <summary>
        /// Copies the checkbox state into PrintGroupPerPage; an indeterminate (null) state is
        /// treated as true.
        /// </summary>
        private void chkPringGroupPerPage_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                bool? isChecked = checkBox.IsChecked;
                if (isChecked != null)
                {
                    if (isChecked == true)
                    {
                        selectionData.PrintGroupPerPage  = true;
                    }
                    else
                    {
                        selectionData.PrintGroupPerPage  = false;
                    }
                }
                else
                {
                    selectionData.PrintGroupPerPage = true;
                }
            }
        }

        /// <summary>
        /// Mirrors the Checked handler, so the flag follows the box whichever event fires. Null
        /// again maps to true.
        /// </summary>
        private void chkPringGroupPerPage_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                bool? isChecked = checkBox.IsChecked;
                if (isChecked != null)
                {
                    if (isChecked == false)
                    {
                        selectionData.PrintGroupPerPage = false;
                    }
                    else
                    {
                        selectionData.PrintGroupPerPage = true;
                    }
                }
                else
                {
                    selectionData.PrintGroupPerPage = true;
                }
            }
        }

        /// <summary>
        /// Copies the checkbox state into PrintNotAtDefault; an indeterminate (null) state is
        /// treated as true.
        /// </summary>
        private void chkPrintNotAtDefault_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                bool? isChecked = checkBox.IsChecked;
                if (isChecked != null)
                {
                    if (isChecked == true)
                    {
                        selectionData.PrintNotAtDefault = true;
                    }
                    else
                    {
                        selectionData.PrintNotAtDefault = false;
                    }
                }
                else
                {
                    selectionData.PrintNotAtDefault = true;
                }
            }
        }

        /// <summary>
        /// Same mapping as the Checked handler, with null giving true, so both events leave
        /// PrintNotAtDefault equal to the box state.
        /// </summary>
        private void chkPrintNotAtDefault_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                bool? isChecked = checkBox.IsChecked;
                if (isChecked != null)
                {
                    if (isChecked == false)
                    {
                        selectionData.PrintNotAtDefault = false;
                    }
                    else
                    {
                        selectionData.PrintNotAtDefault = true;
                    }
                }
                else
                {
                    selectionData.PrintNotAtDefault = true;
                }
            }
        }
    }
}
