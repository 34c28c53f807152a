/*
 * Lets the user pick drive parameters for a DriveParameterSelectionViewModel. Choosing a drive in
 * DriveList hands it to the view model as the parameter source, and its parameter groups are shown
 * as expanders of BitPointerParameter rows. Rows reach the view model's SelectedParameters in two
 * ways: the Add button or a double click copies the rows held in SelectedOther, and a row or a
 * whole group can be dragged onto SelectedParametersList, where the drop handler adds them. Both
 * paths skip a parameter whose channel, node, group and index already appear. startPoint is
 * written on mouse down and read by the mouse-move handlers to decide when a drag begins.
 * UpdateAddParameterButton runs after adds and removes, so Add stays enabled only while fewer than
 * MaximumNumerOfParameters are selected.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Wpf;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    /// Interaction logic for DriveMultiParameterSelectionDialog.xaml
    /// </summary>
    public partial class DriveMultiParameterSelectionDialog : ModalDialogControl
    {
        /// <summary>
        /// Bit selection visibility - sets the visibility of the bit selectors
        /// </summary>
        /// <example> For instances of this dialog being within a parameter group (like in the available parameters),
        /// we want to hide the bit selection, as we want select additional parameters</example>
        public bool BitSelectionVisible 
        {
            get { return (bool)GetValue(BitSelectionVisibleProperty); }
            set { SetValue(BitSelectionVisibleProperty, value); }
        }
        // Using a DependencyProperty as the backing store for BitSelectionVisible. 

        public static readonly DependencyProperty BitSelectionVisibleProperty =
            DependencyProperty.Register("BitSelectionVisibleProperty", typeof(bool), typeof(DriveMultiParameterSelectionDialog), new UIPropertyMetadata(true));

        /// <summary>
        /// Bit picked in a row's bit combo box; set to null when a pressed row's combo box shows
        /// its first entry, which stands for no bit.
        /// </summary>
        int? bitNumber;

        /// <summary>
        /// View model of the row last pressed in a parameter list, recorded in
        /// SelectedParametersList_OnPreviewMouseDown.
        /// </summary>
        ParameterViewModel selectedParameter;
        /// <summary>
        /// Mouse position relative to the root, taken in ParameterGroups_PreviewMouseDown and
        /// compared in both mouse-move handlers to detect a drag.
        /// </summary>
        Point startPoint;

        /// <summary>
        /// Rows the Add button and double click copy into the selection; rebuilt from the list's
        /// SelectedItems on mouse down and on selection change.
        /// </summary>
        List<BitPointerParameter> SelectedOther { get; set; } = new List<BitPointerParameter>();

        /// <summary>
        /// Upper bound on SelectedParameters for the Add path; 12 unless the two-argument
        /// constructor replaces it.
        /// </summary>
        uint MaximumNumerOfParameters { get; set; } = 12;

        private List<ParameterDTO> SelectedParameterDTOs
        {
            get { return null; }
        }

        public DriveMultiParameterSelectionDialog()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Takes at most maxSelection parameters; the sort buttons show only when showSort is set.
        /// </summary>
        public DriveMultiParameterSelectionDialog(uint maxSelection, bool showSort) : this()
        {
            // Read by UpdateParameterSelectionDisplay and UpdateAddParameterButton; with
            // maxSelection 0 the Add path can never add anything.
            MaximumNumerOfParameters = maxSelection;
            // Collapsed rather than Hidden, so the sort buttons take no layout space when sorting
            // is off.
            spSortButtons.Visibility = showSort ? Visibility.Visible : Visibility.Collapsed;
        }

        private void BtnAddParameter_Click(object sender, RoutedEventArgs e)
        {
            UpdateParameterSelectionDisplay();
            UpdateAddParameterButton();
        }

        /// <summary>
        /// For each row in SelectedOther, searches SelectedParameters for a ParameterDTO on the
        /// currently selected drive's channel and node with the same group and index, and only when
        /// none is found asks the drive for the parameter via TestParameter and appends it. The
        /// limit is checked per row, so with a maximum of 12, 11 already selected and three new
        /// rows, only the first new row is added.
        /// </summary>
        private void UpdateParameterSelectionDisplay()
        {
            if(DataContext is DriveParameterSelectionViewModel pevm)
            {
                if (DriveList.SelectedItem is IUiDrive pointerDrive)
                {
                    foreach(BitPointerParameter bpp in SelectedOther)
                    {
                        bool isItemInList = false;
                        foreach(ParameterBaseDTO baseParameter in pevm.SelectedParameters)
                        {

                            if (baseParameter is ParameterDTO param && param.Channel == pointerDrive.Channel && param.Node == pointerDrive.DriveNode && param.Group == bpp.Group && param.Index == bpp.Index)
                            {
                                isItemInList = true;
                                break;
                            }
                        }

                        if (!isItemInList)
                        {
                            // A null result from the drive means no parameter is added for this
                            // row.
                            ParameterDTO newparameter = (ParameterDTO)(pointerDrive.TestParameter(bpp.Group, bpp.Index));
                            if (newparameter != null && pevm.SelectedParameters.Count < MaximumNumerOfParameters)
                            {
                                pevm.SelectedParameters.Add(newparameter);  
                            }
                        }
                    }
                }
            }

            // Refreshes the Add button after the additions so it turns off once the limit is
            // reached.
            UpdateAddParameterButton();
        }

        /// <summary>
        /// Starts a drag of a whole parameter group when the pointer moves over an expander header
        /// with the left button held.
        /// </summary>
        private void ParameterGroup_OnMouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(null);
            Vector diff = startPoint - mousePos;

            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            // The drag begins only after the pointer has left the system minimum drag distance
            // around startPoint on both axes.
            if (Math.Abs(diff.X) <= SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(diff.Y) <= SystemParameters.MinimumVerticalDragDistance)
                return;

            Expander expander = sender as Expander;
            ListView listView = e.Source as ListView;

            // Moves over the expander's inner ListView are left to ParameterList_OnMouseMove,
            // which drags single rows instead.
            if (expander == null || listView != null)
                return;

            BitPointerGroup bitPointerGroup = expander.DataContext as BitPointerGroup;
            List<ParameterDTO> parameterDTOList = new List<ParameterDTO>();

            if (DriveList.SelectedItem is IUiDrive selectedDrive && bitPointerGroup != null)
            {
                // Loads the group's rows first so ParameterList is filled even if the group was
                // never expanded.
                bitPointerGroup.LoadParameters();

                foreach (BitPointerParameter bpp in bitPointerGroup.ParameterList)
                {
                    // Each DTO is tied to the selected drive's channel and node, which is what the
                    // drop handler and the duplicate checks compare on.
                    ParameterDTO parameter = new ParameterDTO
                    {
                        Channel = selectedDrive.Channel,
                        Node = selectedDrive.DriveNode,
                        Group = bpp.ParameterViewModel.Group,
                        Index = bpp.ParameterViewModel.Index,
                        Name = bpp.ParameterViewModel.Name,
                        Type = "",
                        Value = bpp.ParameterViewModel.Value,
                        ValueAsObject = bpp.ParameterViewModel.ValueAsObject,
                        SourceName = $"Selected-Parameters-{selectedDrive.Channel}-{selectedDrive.DriveNode}"
                    };

                    parameterDTOList.Add(parameter);
                }

                if (parameterDTOList.Count > 0)
                {
                    // The data is keyed by the full type name of List<ParameterDTO>, the same key
                    // SelectedParametersList_OnDrop reads back.
                    DataObject dragData = new DataObject(typeof(List<ParameterDTO>).FullName, parameterDTOList);
                    DragDrop.DoDragDrop(expander, dragData, DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// A double click on a parameter list adds the current SelectedOther rows, like the Add
        /// button.
        /// </summary>
        private void ParameterList_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListView)
            {
                UpdateParameterSelectionDisplay();
            }

            UpdateAddParameterButton();
        }

        /// <summary>
        /// Drags the selected rows of a parameter list, using the same drag-distance test on
        /// startPoint as the group drag.
        /// </summary>
        private void ParameterList_OnMouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(null);
            Vector diff = startPoint - mousePos;

            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            if (Math.Abs(diff.X) <= SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(diff.Y) <= SystemParameters.MinimumVerticalDragDistance)
                return;

            //start the drag
            if (sender is ListView parameterList)
            {
                IList selectedItems = parameterList.SelectedItems;
                if (selectedItems == null)
                    return;

                List<ParameterDTO> parameterDTOList = new List<ParameterDTO>();

                if (DriveList.SelectedItem is IUiDrive selectedDrive)
                {
                    foreach (object selectedItem in selectedItems)
                    {
                        // Items that are not BitPointerParameter are skipped, so an empty result
                        // means no drag is started.
                        if (!(selectedItem is BitPointerParameter bpp))
                            continue;

                        ParameterDTO parameter = new ParameterDTO();

                        parameter.Channel = selectedDrive.Channel;
                        parameter.Node = selectedDrive.DriveNode;
                        parameter.Group = bpp.ParameterViewModel.Group;
                        parameter.Index = bpp.ParameterViewModel.Index;
                        parameter.Name = bpp.ParameterViewModel.Name;
                        parameter.Type = "";
                        parameter.Value = bpp.ParameterViewModel.Value;
                        parameter.ValueAsObject = bpp.ParameterViewModel.ValueAsObject;
                        parameter.SourceName =
                            $"Selected-Parameters-{selectedDrive.Channel}-{selectedDrive.DriveNode}";
                        parameterDTOList.Add(parameter);
                    }

                    if (parameterDTOList.Count > 0)
                    {
                        DataObject dragData = new DataObject(typeof(List<ParameterDTO>).FullName, parameterDTOList);
                        DragDrop.DoDragDrop(parameterList, dragData, DragDropEffects.Move);
                    }
                }
            }
        }

        /// <summary>
        /// Before the click changes the selection, records the pressed row, rebuilds SelectedOther
        /// from the list's SelectedItems and reads the row's bit combo box into bitNumber.
        /// </summary>
        private void SelectedParametersList_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ListViewItem listViewItem = WpfTreeStructureExplorer.GetDependencyObjectFromVisualTree(e.OriginalSource as DependencyObject, typeof(ListViewItem)) as ListViewItem;
            ListView ctrlLstView = sender as ListView;

            // Clicks outside a ListViewItem, such as on empty space, leave SelectedOther and
            // bitNumber as they were.
            if (listViewItem == null)
                return;

            if (!(listViewItem.Content is BitPointerParameter bpp))
                return;

            ParameterViewModel parameterViewModel = bpp.ParameterViewModel;
            SelectedOther.Clear();

            if (ctrlLstView != null)
            {
                foreach (object selectedItem in ctrlLstView.SelectedItems)
                {
                    if (selectedItem is BitPointerParameter selectedBpp)
                    {
                        SelectedOther.Add(selectedBpp);
                    }
                }
            }

            selectedParameter = parameterViewModel;

            var item = WpfTreeStructureExplorer.GetVisualChild<ComboBox>(listViewItem);
            if (item == null)
                return;

            // SelectedIndex 0 is treated as no bit and clears bitNumber; any later entry that is a
            // BitValue sets it.
            if (item.SelectedIndex > 0)
            {
                var bitValue = item.SelectedItem as PointerEditorViewModel.BitValue;
                if (bitValue != null)
                {
                    bitNumber = bitValue.BitNumber;
                }
            }
            else bitNumber = null;
        }

        /// <summary>
        /// Moves the single selected parameter one place down; with three items and index 1
        /// selected it moves to index 2, and the last item stays put.
        /// </summary>
        private void BtnSortDown_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sorting needs exactly one target, so a multi-selection only shows a localized
                // message.
                if (SelectedParametersList.SelectedItems.Count > 1)
                {
                    MessageBox.Show(InstanceContainer.Localization.GetTranslation(this, "SelectSingleParameterToSort"));
                    return;
                }

                if (DataContext is DriveParameterSelectionViewModel pevm)
                {
                    int currentIndex = SelectedParametersList.SelectedIndex;
                    int newIndex = currentIndex + 1;

                    // SelectedIndex is -1 when nothing is selected, which this guard also
                    // excludes.
                    if (currentIndex > -1 && currentIndex < SelectedParametersList.Items.Count - 1 && newIndex <= pevm.SelectedParameters.Count - 1)
                    {
                        pevm.SelectedParameters.Move(currentIndex, newIndex);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves the single selected parameter one place up; index 0, or -1 when nothing is
        /// selected, leaves the list unchanged.
        /// </summary>
        private void BtnSortUp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedParametersList.SelectedItems.Count > 1)
                {
                    MessageBox.Show(InstanceContainer.Localization.GetTranslation(this, "SelectSingleParameterToSort"));
                    return;
                }

                if (DataContext is DriveParameterSelectionViewModel pevm)
                {
                    int currentIndex = SelectedParametersList.SelectedIndex;
                    int newIndex = currentIndex - 1;

                    if (currentIndex > 0 && newIndex >= 0)
                    {
                        pevm.SelectedParameters.Move(currentIndex, newIndex);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Switches the parameter groups shown to those of the newly chosen drive.
        /// </summary>
        private void DriveList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DriveList.SelectedItem is IUiDrive driveUi)
            {
                if (DataContext is DriveParameterSelectionViewModel dpsVM)
                {
                    dpsVM.SetParameterDataSource(driveUi);
                }
            }
        }

        /// <summary>
        /// On expanding a group, loads its rows, applies BitSelectionVisible to each, then scrolls
        /// so the expanded element sits at the top of its ScrollViewer.
        /// </summary>
        private void ParameterGroup_OnExpanded(object sender, RoutedEventArgs e)
        {
            if (sender is Expander expander && expander.DataContext is BitPointerGroup bitPointerGroup)
            {
                bitPointerGroup.LoadParameters();
                foreach (BitPointerParameter param in bitPointerGroup.ParameterList)
                {
                    param.Visible = BitSelectionVisible;
                }

                var scrollViewer = WpfTreeStructureExplorer.GetDependencyObjectFromVisualTree(e.OriginalSource as DependencyObject, typeof(ScrollViewer)) as ScrollViewer;

                if (scrollViewer != null && e.OriginalSource is FrameworkElement feSource)
                {
                    Rect l = feSource.TransformToVisual(scrollViewer).TransformBounds(new Rect(new Point(feSource.Margin.Left, feSource.Margin.Top), feSource.RenderSize));
                    // Adds the element's top relative to the viewer to the current offset; with
                    // offset 200 and top 50 it scrolls to 250, bringing the element to the top.
                    double y = scrollViewer.VerticalOffset + l.Top;
                    scrollViewer.ScrollToVerticalOffset(y);
                }
            }
        }

        /// <summary>
        /// Records startPoint for drag detection and toggles the expander itself, except when the
        /// press lands inside its inner ListView.
        /// </summary>
        private void ParameterGroups_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            startPoint = e.GetPosition(null);

            if (sender is Expander expander && !(e.Source is ListView))
            {
                expander.IsExpanded = !expander.IsExpanded;

                if (expander.DataContext is BitPointerGroup bitPointerGroup)
                {
                    // Loads the rows and applies BitSelectionVisible here as well, as in
                    // ParameterGroup_OnExpanded.
                    bitPointerGroup.LoadParameters();
                    foreach (BitPointerParameter param in bitPointerGroup.ParameterList)
                    {
                        param.Visible = BitSelectionVisible;
                    }
                }
            }
        }


        /// <summary>
        /// Keeps SelectedOther equal to the list's current selection so the Add button copies the
        /// rows now selected.
        /// </summary>
        private void ParameterGroups_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedOther.Clear();

            if (sender is ListView listView)
            {
                foreach (object item in listView.SelectedItems)
                {
                    SelectedOther.Add(item as BitPointerParameter);
                }
            }

            if (e.RemovedItems.Count > 0)
            {
                // Only the first removed row is handled: its Visible is set to false, hiding its
                // bit selector once it is deselected.
                BitPointerParameter parameter = e.RemovedItems[0] as BitPointerParameter;
                if (parameter != null)
                {
                    parameter.Visible = false;
                }
            }
        }

        /// <summary>
        /// Resetting SelectedIndex to -1 means these lists never keep a selected row.
        /// </summary>
        private void BitEditParameterGroups_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ListView listView)
            {
                listView.SelectedIndex = -1;
            }
        }

        private void BtnRemoveParameter_Click(object sender, RoutedEventArgs e)
        {
            RemoveSelectedParameters();
        }

        /// <summary>
        /// Removes every selected ParameterDTO from the view model and refreshes the Add button.
        /// </summary>
        private void RemoveSelectedParameters()
        {
            IList selectedItems = SelectedParametersList.SelectedItems;
            // The selected items are copied first because each removal from SelectedParameters
            // would change SelectedItems while it is being enumerated.
            List<ParameterDTO> selected = new List<ParameterDTO>();

            if (DataContext is DriveParameterSelectionViewModel pevm)
            {
                foreach (object item in selectedItems)
                {
                    if (item is ParameterDTO parameterDTO) selected.Add(parameterDTO);
                }

                foreach(ParameterDTO selectedItem in selected)
                {
                    pevm.SelectedParameters.Remove(selectedItem);
                }

                UpdateAddParameterButton();
            }
        }

        /// <summary>
        /// Records the bit chosen in a row's combo box; a selection that is not a BitValue leaves
        /// bitNumber unchanged.
        /// </summary>
        private void BitValue_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not ComboBox cb ) return;
            
                    if (cb.SelectedItem is not PointerEditorViewModel.BitValue bitValue) return;
                bitNumber = bitValue.BitNumber;
        }

        /// <summary>
        /// The Delete key removes the selected parameters, like the Remove button.
        /// </summary>
        private void DriveParametersDialog_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                RemoveSelectedParameters();
            }
        }

        /// <summary>
        /// Sets the Add button's initial state once the list is shown, before any add or remove.
        /// </summary>
        private void SelectedParametersList_OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateAddParameterButton();
        }

        /// <summary>
        /// When the dragged data carries the parameter-list key and the sender is not the event
        /// source, the handler returns without changing Effects; otherwise Effects is set to Copy.
        /// </summary>
        private void SelectedParametersList_OnDragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(List<ParameterDTO>).FullName) && sender != e.Source)
            {
                return;
            }

            e.Effects = DragDropEffects.Copy;
        }

        private void SelectedParametersList_OnDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(List<ParameterDTO>).FullName))
            {
                List<ParameterDTO> parameterDTOs = e.Data.GetData(typeof(List<ParameterDTO>).FullName) as List<ParameterDTO>;

                // Dropping needs a view model, a selected drive and data that is a
                // List<ParameterDTO>; otherwise only the Add button is refreshed.
                if (DataContext is DriveParameterSelectionViewModel pevm && DriveList.SelectedItem is IUiDrive driveUi && parameterDTOs != null)
                {
                    foreach (var droppedParameter in parameterDTOs)
                    {
                        if (!(droppedParameter is ParameterDTO parameterDTO))
                        {
                            continue;
                        }

                        var found = false;

                        foreach (var inParameter in pevm.SelectedParameters)
                        {
                            if (inParameter is ParameterDTO item)
                            {
                                // Existing entries are matched on the selected drive's channel and
                                // node plus the dropped group and index, so a parameter already
                                // selected for that drive is not added twice.
                                if ((item.Channel == driveUi.Channel) &&
                                    (item.Node == driveUi.DriveNode) &&
                                    (item.Group == parameterDTO.Group) &&
                                    (item.Index == parameterDTO.Index))
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }

                        if (found == false)
                        {
                            pevm.SelectedParameters.Add(parameterDTO);
                        }
                    }
                }
            }

            UpdateAddParameterButton();
        }

        /// <summary>
        /// With the default maximum of 12, the button is enabled at 11 selected and disabled at 12.
        /// </summary>
        private void UpdateAddParameterButton()
        {
            if (DataContext is DriveParameterSelectionViewModel vm)
            {
                AddParameter.IsEnabled = vm.SelectedParameters.Count < MaximumNumerOfParameters;
            }
        }
        /// <summary>
        /// Picks the first drive when the data context changes, which triggers
        /// DriveList_OnSelectionChanged and loads that drive's parameters.
        /// </summary>
        private void DriveList_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
             DriveList.SelectedIndex = 0;
        }
    }
}
