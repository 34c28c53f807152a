/*
 * Builds DataGrid cells from each row's offline parameter view model rather than any other value
 * source. Display cells come from the base column, except command-type parameters, which are shown
 * directly as their editable control, styled as a button when the control is one.
 */
using System.Windows;
using System.Windows.Controls;
using Core.Lib.BaseClass;

namespace Core.Modules.ParameterBrowser.Grid
{
    public class OfflineValueColumn : ValueColumn
    {
        /// <summary>
        /// Returns null, so no editor appears, for group rows or rows lacking an offline view
        /// model.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var browserParameterItem = (BrowserParameterItem)dataItem;
            var viewModel = (ParameterViewModel)browserParameterItem.OfflineParameterViewModel;
            if (viewModel != null && !browserParameterItem.IsGroup)
            {
                return GetEditableControl(cell, dataItem, viewModel);
            }
            return null;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var frameworkElement = base.GenerateElement(cell, dataItem);

            var browserParameterItem = (BrowserParameterItem)dataItem;
            if (browserParameterItem != null)
            {
                var parameterViewModel = (ParameterViewModel)browserParameterItem.OfflineParameterViewModel;
                if (parameterViewModel != null && parameterViewModel.Type == DriveParameterType.Command)
                {
                    // A null or empty command value is set to 0 before the control is built.
                    if (parameterViewModel.ValueAsObject == null || parameterViewModel.ValueAsObject.ToString() == string.Empty)
                        parameterViewModel.ValueAsObject = 0;

                    // Command rows return here, so the alignment and DataContext steps below never
                    // apply to them.
                    var editableControl = GetEditableControl(cell, dataItem, parameterViewModel);
                    var button = editableControl as Button;
                    if (button != null)
                        button.SetResourceReference(FrameworkElement.StyleProperty, "BUTTON_STYLE_KEY");
                    return editableControl;
                }
            }

            frameworkElement.HorizontalAlignment = HorizontalAlignment;
            frameworkElement.VerticalAlignment = VerticalAlignment;

            var textBlock = frameworkElement as TextBlock;
            // Setting the row as DataContext lets the TextBlock's bindings resolve against that
            // row.
            if (textBlock != null)
                textBlock.DataContext = dataItem;

            return frameworkElement;
        }
    }
}
