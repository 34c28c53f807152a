/*
 * Builds a WPF editing control for one drive parameter and wires handlers that write the user's
 * input back into its ParameterViewModel. GetControl chooses the control from the parameter's type
 * and metadata, and returns null when no case applies. The combo boxes share a handshake through
 * the handlesetvalue flag. SelectionChanged clears the flag and applies the new item, and
 * DropDownClosed reapplies the current item only if the flag is still set, then sets it again. As
 * a result, a choice made in the drop-down is applied once, while closing it without a change
 * reapplies the current item. Pointer choices also raise a connection event on the parameter's
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Utils;
using Core.Modules.ParameterBrowser.Grid;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.UserControls.Dialogs;

namespace Core.Utils;

public static class EditableParameterControl
{
    /// <summary>
    /// The order of the checks decides the control. Pointer and enum types are matched first, then
    /// any parameter with ValueNames, then binary or bit-mask parameters. So a binary parameter
    /// that has value names gets the named-value combo box, not the button.
    /// </summary>
    public static FrameworkElement GetControl(ParameterViewModel driveParameter)
    {
        switch (driveParameter.Type)
        {
            case DriveParameterType.DpPointer:
            case DriveParameterType.DpBitPointer:
            case DriveParameterType.DpFpntr32:
            case DriveParameterType.DpBitPointer32:
                return CreatePointerComboBox(driveParameter);
            case DriveParameterType.DpEnum:
                return CreateEnumComboBox(driveParameter);
        }

        if (driveParameter.Parameter.ValueNames != null && driveParameter.Parameter.ValueNames.Count > 0)
            return CreateValueNamesComboBox(driveParameter);

        if (driveParameter.Type == DriveParameterType.DpEBin
            || driveParameter.Type == DriveParameterType.DpBin
            || driveParameter.Parameter.BitMask)
            return CreateBinaryButton(driveParameter);

        if (driveParameter.Type == DriveParameterType.DpIpv6 || driveParameter.Type == DriveParameterType.DpIp)
            return CreateTextBox(driveParameter);

        if (driveParameter.Type == DriveParameterType.DpPassword)
            return CreatePasswordBox(driveParameter);

        return null;
    }

    /// <summary>
    /// Applies the selected item only when no SelectionChanged has already cleared handlesetvalue
    /// since the last close. The flag is always set again afterwards, ready for the next opening.
    /// </summary>
    private static void OnPointerDropDownClosed(object sender, EventArgs e)
    {
        ParameterComboBox parameterComboBox = (ParameterComboBox)sender;
        if (parameterComboBox.SelectedItem != null)
        {
            ValueListItem valueListItem = parameterComboBox.SelectedItem as ValueListItem;
            if (valueListItem != null && parameterComboBox.handlesetvalue)
                ApplyPointerSelection(parameterComboBox, valueListItem);
        }
        parameterComboBox.handlesetvalue = true;
    }

    /// <summary>
    /// AddedItems is empty when the selection is cleared, so nothing is written in that case; the
    /// flag is still cleared.
    /// </summary>
    private static void OnValueSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        ParameterComboBox parameterComboBox = (ParameterComboBox)sender;
        parameterComboBox.handlesetvalue = false;
        if (e.AddedItems.Count <= 0)
            return;
        ValueListItem parameter = e.AddedItems[0] as ValueListItem;
        SetParameterValue(parameterComboBox, parameter);
    }

    /// <summary>
    /// Returns null when the parameter has no ParentParameterSource. Otherwise the button's content
    /// is bound to Value, so it shows the current value and updates when the dialog changes it.
    /// </summary>
    private static FrameworkElement CreateBinaryButton(ParameterViewModel parameter)
    {
        if (parameter.ParentParameterSource != null)
        {
            Button button = new Button();
            button.DataContext = parameter;
            button.SetBinding(Button.ContentProperty, new Binding("Value"));
            button.Click += OnBinaryButtonClick;
            return button;
        }
        return null;
    }

    /// <summary>
    /// The text is copied once and not bound. The value only changes when OnTextKeyDown accepts the
    /// text on Return.
    /// </summary>
    private static FrameworkElement CreateTextBox(ParameterViewModel parameter)
    {
        TextBox textBox = new TextBox();
        textBox.DataContext = parameter;
        textBox.SetResourceReference(FrameworkElement.StyleProperty, "");
        textBox.Width = 100.0;
        textBox.HorizontalAlignment = HorizontalAlignment.Right;
        textBox.Text = parameter.Value;
        textBox.PreviewKeyDown += OnTextKeyDown;
        return textBox;
    }

    /// <summary>
    /// The box starts empty, so the stored password is never shown; Return writes whatever was
    /// typed.
    /// </summary>
    private static FrameworkElement CreatePasswordBox(ParameterViewModel parameter)
    {
        PasswordBox passwordBox = new PasswordBox();
        passwordBox.DataContext = parameter;
        passwordBox.Width = 100.0;
        passwordBox.HorizontalAlignment = HorizontalAlignment.Right;
        passwordBox.PreviewKeyDown += OnTextKeyDown;
        return passwordBox;
    }

    /// <summary>
    /// Index 0 is always the edit entry, which ApplyPointerSelection treats as "open the pointer
    /// editor". A non-list parameter gets only that entry, so the editor is its only way to change
    /// the value.
    /// </summary>
    private static FrameworkElement CreatePointerComboBox(ParameterViewModel parameter)
    {
        string toolTipPrefix = ((LocalizationProvider)InstanceContainer.Localization).GetTranslation("");
        string editItemName = ((LocalizationProvider)InstanceContainer.Localization).GetTranslation("");

        if (!parameter.Parameter.IsList)
        {
            ParameterComboBox singleItemComboBox = new ParameterComboBox();
            singleItemComboBox.MinWidth = 40.0;
            singleItemComboBox.Parameter = parameter;
            singleItemComboBox.ToolTip = toolTipPrefix + parameter.Value;
            List<ValueListItem> singleItemList = new List<ValueListItem>();
            singleItemList.Add(new ValueListItem { Name = editItemName });
            singleItemComboBox.ItemsSource = singleItemList;
            singleItemComboBox.DisplayMemberPath = "Name";
            singleItemComboBox.SelectionChanged += OnPointerSelectionChanged;
            singleItemComboBox.DropDownClosed += OnPointerDropDownClosed;
            return singleItemComboBox;
        }

        ParameterComboBox parameterComboBox = new ParameterComboBox();
        parameterComboBox.MinWidth = 40.0;
        parameterComboBox.Parameter = parameter;
        parameterComboBox.ToolTip = toolTipPrefix + parameter.Value;
        List<ValueListItem> valueListItemList = new List<ValueListItem>();
        valueListItemList.Add(new ValueListItem { Name = editItemName });

        if (parameter.ValueList != null)
        {
            foreach (ValueListItem valueListItem in parameter.ValueList)
                valueListItemList.Add(valueListItem);
            parameterComboBox.ItemsSource = valueListItemList;
            parameterComboBox.DisplayMemberPath = "Name";

            IDriveParameter driveParameter = parameter.Parameter;
            try
            {
                // The current value is used as an index into the parameter list. When it is out of
                // range, the combo box is left with no selection.
                ValueListItem selectedItem = (ValueListItem)((ParameterList)driveParameter.ParameterList)[driveParameter.Value];
                parameterComboBox.SelectedItem = selectedItem;
            }
            catch (IndexOutOfRangeException)
            {
            }
        }

        parameterComboBox.SelectionChanged += OnPointerSelectionChanged;
        parameterComboBox.DropDownClosed += OnPointerDropDownClosed;
        return parameterComboBox;
    }

    /// <summary>
    /// Unlike the pointer combo box, the items are the ValueList itself, with no edit entry in
    /// front. A lookup failure other than an index out of range is logged rather than thrown.
    /// </summary>
    private static FrameworkElement CreateEnumComboBox(ParameterViewModel parameter)
    {
        ParameterComboBox parameterComboBox = new ParameterComboBox();
        parameterComboBox.MinWidth = 40.0;
        parameterComboBox.Parameter = parameter;
        parameterComboBox.ItemsSource = parameter.ValueList;
        parameterComboBox.DisplayMemberPath = "Name";
        try
        {
            IDriveParameter driveParameter = parameter.Parameter;
            ValueListItem selectedItem = (ValueListItem)((ParameterList)driveParameter.ParameterList)[driveParameter.Value];
            parameterComboBox.SelectedItem = selectedItem;
        }
        catch (IndexOutOfRangeException)
        {
        }
        catch (Exception ex)
        {
            ((ICustomLogger)Logger.Instance).Error("" + ex.Message);
        }
        parameterComboBox.SelectionChanged += OnValueSelectionChanged;
        parameterComboBox.DropDownClosed += OnValueDropDownClosed;
        return parameterComboBox;
    }

    /// <summary>
    /// The box is editable so the user can type a value that has no name. OnValueComboKeyDown
    /// commits that text on Return.
    /// </summary>
    private static FrameworkElement CreateValueNamesComboBox(ParameterViewModel parameter)
    {
        ParameterViewModel driveParameter = parameter;
        ParameterComboBox destination = new ParameterComboBox();
        destination.MinWidth = 40.0;
        destination.IsEditable = true;

        if (driveParameter == null)
        {
            ((ICustomLogger)Logger.Instance).Error("");
            return destination;
        }

        destination.Parameter = driveParameter;

        if (driveParameter.Parameter == null || driveParameter.Parameter.ValueNames == null)
        {
            ((ICustomLogger)Logger.Instance).Error("");
            return destination;
        }

        // Entries are filtered only when both Min and Max are present. For example, with Min 0 and
        // Max 10, an entry whose value is 12 is skipped; with only a Max set, every entry is kept.
        uint? minValue = null;
        uint? maxValue = null;
        if (driveParameter.Parameter.Min != null)
            minValue = DriveUserConverter.ConvertToUInt32(driveParameter.Parameter.Min);
        if (driveParameter.Parameter.Max != null)
            maxValue = DriveUserConverter.ConvertToUInt32(driveParameter.Parameter.Max);

        foreach (ValueListItem valueListItem in driveParameter.Parameter.ValueNames)
        {
            if (minValue.HasValue && maxValue.HasValue
                && (valueListItem.Value < minValue.Value || valueListItem.Value > maxValue.Value))
                continue;
            if (valueListItem != null)
                destination.Items.Add(valueListItem);
        }

        destination.DisplayMemberPath = "Name";

        ValueListItem selectedItem = null;
        try
        {
            // The match is made on the entry's value text against the current value's text.
            // When no entry matches, the raw value is shown as free text instead.
            selectedItem = driveParameter.Parameter.ValueNames.FirstOrDefault(p => p.Value.ToString() == driveParameter.Parameter.Value.ToString());
        }
        catch (Exception ex)
        {
            ((ICustomLogger)Logger.Instance).Error("" + ex.Message);
            selectedItem = null;
        }

        // An entry that matches is selected. Otherwise the display text of the current value is
        // placed in the editable text field.
        if (selectedItem != null)
            destination.SelectedItem = selectedItem;
        else
            destination.Text = driveParameter.Value;

        destination.KeyDown += OnValueComboKeyDown;
        destination.SelectionChanged += OnValueSelectionChanged;
        destination.DropDownClosed += OnValueDropDownClosed;
        return destination;
    }

    /// <summary>
    /// Only Return commits. In a text box the value is left unchanged when the text is empty or
    /// whitespace, or when it fails the pattern chosen for the parameter's type. A password box
    /// commits its password without any check.
    /// </summary>
    private static void OnTextKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key != Key.Return)
            return;

        TextBox textBox = sender as TextBox;
        if (textBox != null)
        {
            ParameterViewModel parameterViewModel = textBox.DataContext as ParameterViewModel;
            if (parameterViewModel == null)
                return;

            string text = textBox.Text;
            string pattern = "";
            if (parameterViewModel.Type == DriveParameterType.DpIpv6)
                pattern = "";
            else if (parameterViewModel.Type == DriveParameterType.DpID64Hex)
                pattern = "";

            Regex regex = new Regex(pattern);
            if (string.IsNullOrWhiteSpace(text))
                return;
            if (!regex.IsMatch(text, 0))
                return;
            parameterViewModel.Value = text;
            return;
        }

        PasswordBox passwordBox = sender as PasswordBox;
        if (passwordBox == null)
            return;
        ParameterViewModel passwordParameter = passwordBox.DataContext as ParameterViewModel;
        if (passwordParameter == null)
            return;
        passwordParameter.Value = passwordBox.Password;
    }

    /// <summary>
    /// The dialog receives the view model by reference and edits it directly. The grid cell is then
    /// committed so the grid takes up the new value.
    /// </summary>
    private static void OnBinaryButtonClick(object sender, RoutedEventArgs e)
    {
        Button button = sender as Button;
        if (button == null || !(button.DataContext is ParameterViewModel))
            return;

        BinaryParameterDialog parameterDialog = new BinaryParameterDialog();
        ParameterViewModel parameter = button.DataContext as ParameterViewModel;
        if (parameter != null)
            parameterDialog.ShowDialog(ref parameter);
        CommitCellEdit(button);
    }

    /// <summary>
    /// Makes the button's parent cell the grid's current cell, then runs BeginEdit and CommitEdit
    /// in turn to push the change through the grid's edit cycle. Nothing happens when the button is
    /// not inside a DataGrid.
    /// </summary>
    private static void CommitCellEdit(object sender)
    {
        DataGrid dataGrid = FindParent<DataGrid>(sender);
        if (dataGrid == null || sender == null)
            return;
        dataGrid.CurrentCell = new DataGridCellInfo(((FrameworkElement)sender).Parent as DataGridCell);
        dataGrid.BeginEdit();
        dataGrid.CommitEdit();
    }

    /// <summary>
    /// Starts at the element's parent, so the element itself is never returned. Returns null once
    /// the walk passes the root of the visual tree without finding a T.
    /// </summary>
    private static T FindParent<T>(object element) where T : DependencyObject
    {
        DependencyObject reference = (DependencyObject)element;
        do
        {
            reference = VisualTreeHelper.GetParent(reference);
            T match = reference as T;
            if (match != null)
                return match;
        }
        while (reference != null);
        return default(T);
    }

    /// <summary>
    /// Same flag handshake as OnValueSelectionChanged, but it routes to the pointer logic, which
    /// can also open the editor.
    /// </summary>
    private static void OnPointerSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        ParameterComboBox parameterComboBox = (ParameterComboBox)sender;
        parameterComboBox.handlesetvalue = false;
        if (e.AddedItems.Count <= 0)
            return;
        ValueListItem parameter = e.AddedItems[0] as ValueListItem;
        ApplyPointerSelection(parameterComboBox, parameter);
    }

    /// <summary>
    /// Raises changes for both Value and ValueAsObject, so controls bound to either the text form
    /// or the object form refresh.
    /// </summary>
    private static void SetParameterValue(ParameterComboBox comboBox, ValueListItem item)
    {
        ParameterViewModel parameterViewModel = comboBox.Parameter;
        if (item == null)
            return;
        parameterViewModel.ValueAsObject = item.Value;
        parameterViewModel.OnPropertyChanged("Value");
        parameterViewModel.OnPropertyChanged("ValueAsObject");
    }

    /// <summary>
    /// Choosing index 0 opens the pointer editor instead of writing a value. The selection is then
    /// reset to -1 so the edit entry does not stay selected and can be chosen again, since picking
    /// the item already selected would raise no SelectionChanged. Change notifications follow
    /// because the editor may have changed the value.
    /// </summary>
    private static void ApplyPointerSelection(ParameterComboBox comboBox, ValueListItem item)
    {
        ParameterViewModel parameterViewModel = comboBox.Parameter;
        if (comboBox.SelectedIndex == 0)
        {
            new PointerEditorViewModel(parameterViewModel).ShowBitPointerEditorDialog((Window)Helpers.MainWindow);
            comboBox.SelectedIndex = -1;
            parameterViewModel.OnPropertyChanged("Value");
            parameterViewModel.OnPropertyChanged("ValueAsObject");
        }
        else if (item != null)
        {
            parameterViewModel.ValueAsObject = item.Value;
        }

        // When there is no source or no drive properties, the event carries a null name and 0 for
        // both channel and node.
        DriveProperties driveProperties = (DriveProperties)((IDriveParameterSource)comboBox.Parameter?.ParentParameterSource)?.DriveProperties;
        string driveName = driveProperties != null ? driveProperties.Name : null;
        ConnectionChangedEventArgs connectionArgs = new ConnectionChangedEventArgs(driveName, driveProperties?.Channel ?? 0, driveProperties?.DriveNode ?? 0, true, ConnectionEventType.DiscoveryEvent);

        // The connection event is raised only when the parameter has a source, after any value
        // change above. The tooltip is then rebuilt from the value that results.
        IDriveParameterSource parentSource = (IDriveParameterSource)comboBox.Parameter?.ParentParameterSource;
        if (parentSource != null)
            parentSource.RaiseConnectionEvent(connectionArgs);

        comboBox.ToolTip = "" + parameterViewModel.Value;
    }

    /// <summary>
    /// Reacts only to F5 in a text box whose DataContext is a BrowserParameterItem, and asks the
    /// underlying parameter to refresh itself.
    /// </summary>
    private static void OnRefreshKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key != Key.F5)
            return;
        TextBox textBox = sender as TextBox;
        if (textBox == null)
            return;
        BrowserParameterItem browserParameterItem = textBox.DataContext as BrowserParameterItem;
        if (browserParameterItem == null)
            return;
        browserParameterItem.ParameterViewModel.Parameter.Refresh();
    }

    /// <summary>
    /// Mirrors OnPointerDropDownClosed, but writes the plain value through SetParameterValue
    /// instead of the pointer logic.
    /// </summary>
    private static void OnValueDropDownClosed(object sender, EventArgs e)
    {
        ParameterComboBox parameterComboBox = (ParameterComboBox)sender;
        if (parameterComboBox.SelectedItem != null)
        {
            ValueListItem valueListItem = parameterComboBox.SelectedItem as ValueListItem;
            if (valueListItem != null && parameterComboBox.handlesetvalue)
                SetParameterValue(parameterComboBox, valueListItem);
        }
        parameterComboBox.handlesetvalue = true;
    }

    /// <summary>
    /// On Return, typed text that matches no item is stored as Value as it stands. Otherwise the
    /// selected item's value is stored in its string form, and both properties are notified so the
    /// bindings refresh.
    /// </summary>
    private static void OnValueComboKeyDown(object sender, KeyEventArgs e)
    {
        ParameterComboBox parameterComboBox = sender as ParameterComboBox;
        if (e.Key != Key.Return || parameterComboBox == null)
            return;

        if (parameterComboBox.SelectedItem == null)
        {
            parameterComboBox.Parameter.Value = parameterComboBox.Text;
        }
        else
        {
            ValueListItem source = parameterComboBox.SelectedItem as ValueListItem;
            if (source != null)
                parameterComboBox.Parameter.Value = source.Value.ToString();
        }

        parameterComboBox.Parameter.OnPropertyChanged("Value");
        parameterComboBox.Parameter.OnPropertyChanged("ValueAsObject");
    }
}
