using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.BaseClass;
using Core.Lib.Localization;
using Core.Lib.Utils;
using Core.Modules.OpcServer.GarrotroComm;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Utils;
using Core.Lib.Wpf;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for BitPointerEditorDialog.xaml
    /// </summary>
    public partial class BitPointerEditorDialog : ModalDialogControl
    {
        private BitPointerParameter selectedParameter = null;
        private LocalizationProvider loc;
        private PointerEditorViewModel pointerEditorViewModel;
        private bool isInit = false;


        /// <summary>
        /// Initializes a new instance of the <see cref="BitPointerEditorDialog"/> class.
        /// </summary>
        public BitPointerEditorDialog()
        {
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        public void Init()
        {
            // Raised before InitializeComponent and the Items/SelectedItem changes below, so
            // DatatypeSelectBox_SelectionChanged ignores every selection made while the dialog
            // fills itself; without it the view model's SelectedDatatype would be overwritten with
            // the preset choice.
            isInit = true;

            InitializeComponent();

            loc = (LocalizationProvider)FindResource("Localization");
            loc.Initialize(InstanceContainer.EventAggregator, this);

            DialogTitle = (string)loc.GetTranslation(this, "BitPointerEditorTitle");
            DialogOkButtonText = (string)loc.GetTranslation(this, "OkayButton");
            DialogCancelButtonText = (string)loc.GetTranslation(this, "CancelButton");

            datatypeTextBox.Text = (string)loc.GetTranslation(this, "DataType");
            datatypeTextBox.IsEnabled = false;

            // DataContext has to be a PointerEditorViewModel before Init is called; otherwise the
            // lists stay empty and the handlers that cast DataContext directly will throw.
            pointerEditorViewModel = DataContext as PointerEditorViewModel;

            newValueTextBox.IsEnabled = false;

            if (pointerEditorViewModel != null)
            {
                ParameterViewModel parameterViewModel = (ParameterViewModel)pointerEditorViewModel.ParameterViewModel;

                // Index 0 is always the "User-defined" entry;
                // ValueSelectionList_SelectionChanged_1 relies on that to tell parameter browsing
                // (0) from a fixed value (above 0).
                ValueSelectionList.Items.Add(new GarrotroValueListItem() { Name = "User-defined" });

                if (parameterViewModel.ValueList != null)
                {
                    foreach (ValueListItem listItem in parameterViewModel.ValueList)
                    {
                        ValueSelectionList.Items.Add(listItem);
                    }
                }
                // Selecting index 0 raises ValueSelectionList_SelectionChanged_1, which calls
                // SetBitPointerType on the view model even during Init.
                ValueSelectionList.SelectedIndex = 0;

                ParameterListGrid.IsEnabled = true;
                datatypeSelectBox.IsEnabled = true;

                if (parameterViewModel.IsLocked || parameterViewModel.IsReadOnly)
                {
                    // Locked or read-only parameters can still be browsed, but the result cannot
                    // be confirmed.
                    IsOkButtonEnabled = false;
                }

                if (parameterViewModel.Type == DriveParameterType.BitPointer)
                {
                    List<string> supportedTypes = pointerEditorViewModel.GetSupportedTypesForPar(DriveUserConverter.ConvertToUInt32(pointerEditorViewModel.OriginalValueAsObject));

                    foreach (string type in supportedTypes)
                    {
                        datatypeSelectBox.Items.Add(type);
                    }

                    // The preset data type comes from the ending of the current value text, and is
                    // taken only when the target supports it; if no branch matches, nothing is
                    // preselected.
                    if (pointerEditorViewModel.OriginalValue.EndsWith("User-defined") && supportedTypes.Contains("DDS"))
                    {
                        datatypeSelectBox.SelectedItem = "DDS";
                    }
                    else if (pointerEditorViewModel.OriginalValue.EndsWith("Suffix2") && supportedTypes.Contains("PKW_BEST"))
                    {
                        datatypeSelectBox.SelectedItem = "PKW_BEST";
                    }
                    else if (supportedTypes.Contains("Type3"))
                    {
                        datatypeSelectBox.SelectedItem = "Type3";
                    }
                }
            }

            // Cleared only at the end; an exception in between leaves isInit true and the data
            // type box then never reaches the view model.
            isInit = false;
        }

        /// <summary>
        /// Handles the Expanded event of the Parameter group expander.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BitPointerGroup_Expanded(object sender, RoutedEventArgs e)
        {
            Expander expander = sender as Expander;

            if (expander == null)
            {
                return;
            }

            BitPointerGroup group = expander.DataContext as BitPointerGroup;

            if (group == null)
            {
                return;
            }

            // Parameters are loaded only when a group is first opened, not when the dialog is
            // built.
            group.LoadParameters();

            // Scrolls so the expanded group's top lines up with the top of the viewport. Example:
            // VerticalOffset 120 with the expander 40 below the viewport top gives a new offset of
            // 160.
            ScrollViewer scrollviewer = WpfTreeStructureExplorer.GetDependencyObjectFromVisualTree(e.OriginalSource as DependencyObject, typeof(ScrollViewer)) as ScrollViewer;

            if (scrollviewer == null)
            {
                return;
            }

            FrameworkElement frmwrk = e.OriginalSource as FrameworkElement;

            if (frmwrk == null)
            {
                return;
            }

            Rect transf = frmwrk.TransformToVisual(scrollviewer).TransformBounds(new Rect(new Point(frmwrk.Margin.Left, frmwrk.Margin.Top), frmwrk.RenderSize));
            double offset = scrollviewer.VerticalOffset + transf.Top;

            scrollviewer.ScrollToVerticalOffset(offset);
        }

        /// <summary>
        /// Handles the MouseUp event of the parameter list of a BitPointerGroup.
        /// Click on a BitPointerParameter in the list to move the bitpointer to this parameter.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void BitPointerParameterList_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ListViewItem item = GetParentOfType(e.OriginalSource as DependencyObject, typeof(ListViewItem)) as ListViewItem;
            if (item == null)
            {
                return;
            }

            BitPointerParameter parameter = item.Content as BitPointerParameter;
            // Clicking the already chosen parameter again does nothing, so the data type list is
            // not rebuilt.
            if (parameter == null || selectedParameter == parameter)
            {
                return;
            }

            selectedParameter = parameter;
            ParameterViewModel parameterViewModel = (ParameterViewModel)selectedParameter.ParameterViewModel;

            int index = parameterViewModel.Index;
            int group = parameterViewModel.Group;
            // Dataset is always 0 for a pointer chosen here.
            int dataset = 0;

            PointerEditorViewModel viewModel = (PointerEditorViewModel)DataContext;

            BitPointer newBitPointer = (BitPointer)((ParameterViewModel)viewModel.ParameterViewModel).NewParameterPointer();
            newBitPointer.SetBitPointerValue(group, index, dataset);
            viewModel.SetBitPointerValue(newBitPointer);
            // Shows the chosen row's bit selector; BitPointerParameterList_SelectionChanged hides
            // it again once the row is deselected.
            if (viewModel.IsBitPointer)
            {
                parameter.Visible = true;
            }

            // When the data type box is hidden there is nothing to refresh.
            if (!datatypeSelectBox.IsVisible)
            {
                return;
            }

            datatypeSelectBox.Items.Clear();

            // Get the supported types again
            List<string> supportedTypes = pointerEditorViewModel.GetSupportedTypesForPar((uint)((group << 8) + index));

            foreach (string type in supportedTypes)
            {
                datatypeSelectBox.Items.Add(type);
            }

            // Clearing Items normally also clears the selection; if something is still selected or
            // the list is empty, no default is set.
            if (datatypeSelectBox.SelectedItem != null || datatypeSelectBox.Items.Count <= 0)
            {
                return;
            }

            string defaultType = (string)pointerEditorViewModel.GetDefaultDataType(parameterViewModel?.Parameter);
            // Falls back to the first supported type when the default is not among them.
            datatypeSelectBox.SelectedItem = supportedTypes.Contains(defaultType) ? defaultType : datatypeSelectBox.Items[0];
        }

        /// <summary>
        /// Walks up the visual tree until an element of the given type is found.
        /// </summary>
        /// <param name="element">The element to start from.</param>
        /// <param name="type">The type of the element to find.</param>
        /// <returns>The found element or null.</returns>
        private DependencyObject GetParentOfType(DependencyObject element, Type type)
        {
            DependencyObject current = element;

            // Returns the element itself when it already has the wanted type, and null when the
            // root is reached without a match.
            while (current != null && !type.IsInstanceOfType(current))
            {
                current = VisualTreeHelper.GetParent(current);
            }

            return current;
        }

        /// <summary>
        /// Methods the that is called when the selection of the combobox for a bitpointer button changes.
        /// </summary>
        /// <param name="sender">The source of the event, passed automatically by WPF.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void ValueSelectionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combobox = sender as ComboBox;
            BitPointerParameter parameter = null;

            if (combobox == null)
            {
                return;
            }

            // Combo boxes of parameters whose bit selector is hidden must not change the bit
            // number.
            if (combobox.Visibility != Visibility.Visible)
            {
                return;
            }

            parameter = combobox.DataContext as BitPointerParameter;

            if (parameter == null)
            {
                return;
            }

            ((PointerEditorViewModel)DataContext).SetBitPointerBitNumber(parameter.BitIndex);
        }

        /// <summary>
        /// Handles the SelectionChanged event of the parameter list of a BitPointerGroup.
        /// </summary>
        /// <param name="sender">The source of the event, passed automatically by WPF.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void BitPointerParameterList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BitPointerParameter selectedParameter = null;

            if (e.RemovedItems.Count <= 0)
            {
                return;
            }

            selectedParameter = e.RemovedItems[0] as BitPointerParameter;

            if (selectedParameter != null)
            {
                selectedParameter.Visible = false;
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the ValueSelectionList control.
        /// </summary>
        /// <param name="sender">The source of the event, passed automatically by WPF.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void ValueSelectionList_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            PointerEditorViewModel viewModel = (PointerEditorViewModel)DataContext;

            // Index 0 ("User-defined") enables browsing and the data type; any other entry is a
            // fixed value from the parameter's value list and disables both.
            if (ValueSelectionList.SelectedIndex == 0)
            {
                ParameterListGrid.IsEnabled = true;
                datatypeSelectBox.IsEnabled = true;
                viewModel.SetBitPointerType();
            }
            else
            {
                ParameterListGrid.IsEnabled = false;
                datatypeSelectBox.IsEnabled = false;
            }

            if (ValueSelectionList.SelectedIndex > 0)
            {
                // Items above index 0 come from ValueList, so the cast to ValueListItem holds for
                // them.
                viewModel.Value = ((ValueListItem)ValueSelectionList.SelectedItem).Value.ToString();
                viewModel.SetBitPointerSelectionListType();
            }
        }

        /// <summary>
        /// Handles the SelectionChanged event of the DatatypeSelectBox control.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void DatatypeSelectBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = 0;
            string dataType;

            if (isInit)
            {
                return; //avoid initialization issues
            }

            PointerEditorViewModel viewModel = (PointerEditorViewModel)DataContext;

            if (datatypeSelectBox.SelectedIndex < 0 || datatypeSelectBox.SelectedItem == null)
            {
                return;
            }

            dataType = datatypeSelectBox.SelectedItem.ToString();
            // Maps the type name to the view model's numeric code: DDS is 1, PKW_BEST is 2, and
            // any other name is 0.
            if (dataType == "DDS")
            {
                index = 1;
            }
            else if (dataType == "PKW_BEST")
            {
                index = 2;
            }

            viewModel.SelectedDatatype = index;
        }
        #region Attached Properties
        /// <summary>
        /// When set to true on a ComboBox, its drop-down closes as soon as the mouse is over the
        /// box itself and not over the open popup; setting it to false removes the handler again.
        /// </summary>
        public static readonly DependencyProperty CloseDropDownAutomaticallyProperty = DependencyProperty.RegisterAttached("CloseDropDownAutomatically", typeof(bool), typeof(BitPointerEditorDialog), new UIPropertyMetadata(false, CloseDropDown));
        public static bool GetCloseDropDownAutomatically(ComboBox cbo) => (bool)cbo.GetValue(CloseDropDownAutomaticallyProperty);
        public static void SetCloseDropDownAutomatically(ComboBox cbo, bool value) => cbo.SetValue(CloseDropDownAutomaticallyProperty, value);

        private static void CloseDropDown(object sender, DependencyPropertyChangedEventArgs e)
        {
            ComboBox cbo = sender as ComboBox;
            if (cbo == null) return;
            if (e.NewValue is bool)
            {
                if ((bool)e.NewValue)
                {
                    cbo.MouseMove += CboMouseMove;
                }
                else
                {
                    cbo.MouseMove -= CboMouseMove;
                }
            }
        }

        private static void CboMouseMove(object sender, object e)
        {
            ComboBox cbo = (ComboBox)sender;

            // Assumes the ComboBox template contains a Popup named PART_Popup; if it does not, the
            // next line throws.
            Popup popupSelectBitPointer = (Popup)cbo.Template.FindName("PART_Popup", cbo);

            if (cbo.IsDropDownOpen && !popupSelectBitPointer.IsMouseOver && cbo.IsMouseDirectlyOver)
            {
                cbo.IsDropDownOpen = false;
            }
        }
        #endregion
    }
}
