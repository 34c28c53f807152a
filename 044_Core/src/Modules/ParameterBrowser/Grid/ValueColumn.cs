/*
 * Builds the display and editing elements for a parameter value cell in a data grid.
 * GenerateEditingElement returns nothing for rows without a parameter, and reuses the display
 * element for group rows and locked parameters so they stay read-only. Other rows get a control
 * from GetEditableControl. GenerateElement also uses that control in display mode for button-type
 * and bit-mask parameters, so they are always interactive. GetParameter takes the view model from
 * BrowserParameterItem rows and is used by both paths.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Core.Modules.ParameterBrowser.Grid
{
    /// <summary>
    /// ValueColumn هو عمود في جدول البيانات المعروضة يعرض قيمة البارامتر في التحرير و العرض
    /// الكنترولز المستخدمة في التحرير حسب نوع البارامتر
    /// </summary>
    public class ValueColumn : ExtDataGridColumn
    {
        #region public Methods

        /// <summary>
        /// Removes all data bindings set on this column's own dependency properties.
        /// </summary>
        public void ClearBindings()
        {
            BindingOperations.ClearAllBindings(this);
        }

        /// <summary>
        /// Replaces the Binding the base column uses when it generates cell content.
        /// </summary>
        public void SetBinding(BindingBase binding)
        {
            Binding = binding;
        }
        #endregion


        #region override GenerateEditingElement & GenerateElement & GetEditableControl


        /// <summary>
        /// Returning null means the cell has no editing element, which happens for
        /// non-BrowserParameterItem rows and rows whose view model or Parameter is null.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            BrowserParameterItem item = dataItem as BrowserParameterItem;
            if (item == null)
                return null;

            ParameterViewModel driveParameter = GetParameter(cell, dataItem);
            object obj = null;
            if (driveParameter != null)
                obj = driveParameter.Parameter;

            if (obj == null)
                return null;

            // Group rows and locked parameters fall back to the display element, so entering edit
            // mode does not let them change.
            if (item.IsGroup)
                return GenerateElement(cell, dataItem);
            if (driveParameter.IsLocked)
                return GenerateElement(cell, dataItem);

            return GetEditableControl(cell, dataItem, driveParameter);
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            FrameworkElement frameworkElement = base.GenerateElement(cell, dataItem);
            ParameterViewModel driveParameter = GetParameter(cell, dataItem);

            object obj = null;
            if (driveParameter != null)
                obj = driveParameter.Parameter;

            if (obj != null)
            {
                // The cast requires Parameter to implement IDriveParameter and throws otherwise.
                // The base element built above is discarded in this branch.
                if (driveParameter.Type == DriveParameterType.Button
                    || ((IDriveParameter)driveParameter.Parameter).BitMask)
                {
                    FrameworkElement element = GetEditableControl(cell, dataItem, driveParameter);
                    Button button = element as Button;
                    if (button != null)
                        button.SetResourceReference(FrameworkElement.StyleProperty, "DataGridValueColumnButtonStyle");
                    return element;
                }
            }

            // Only the default element receives the column's alignment. Controls returned from the
            // branch above keep their own.
            frameworkElement.HorizontalAlignment = HorizontalAlignment;
            frameworkElement.VerticalAlignment = VerticalAlignment;

            TextBlock textBlock = frameworkElement as TextBlock;
            // Gives the text block the row item as its DataContext.
            if (textBlock != null)
                textBlock.DataContext = dataItem;

            return frameworkElement;
        }
        
        protected virtual FrameworkElement GetEditableControl(DataGridCell cell, object dataItem, ParameterViewModel driveParameter)
        {
            // A null result means no specialised control exists for this parameter, so the base
            // text box below is used. Combo boxes and buttons are restyled through resource
            // references, so the styles follow resource changes.
            FrameworkElement element = EditableParameterControl.GetControl(driveParameter);

            if (element != null)
            {
                ParameterComboBox parameterComboBox = element as ParameterComboBox;
                if (parameterComboBox != null)
                    parameterComboBox.SetResourceReference(FrameworkElement.StyleProperty, "ParameterComboBoxStyle");

                Button button = element as Button;
                if (button != null)
                {
                    button.SetResourceReference(FrameworkElement.StyleProperty, "DataGridValueColumnButtonStyle");
                }
                return element;
            }

            // The cast assumes the base column's editing element is a TextBox. UndoLimit 1 keeps a
            // single undo step.
            TextBox textBoxPERSISTENT = (TextBox)base.GenerateEditingElement(cell, dataItem);
            textBoxPERSISTENT.SetResourceReference(FrameworkElement.StyleProperty, "DataGridCellTextBox");
            textBoxPERSISTENT.TextAlignment = GetTextAlignment();
            textBoxPERSISTENT.VerticalContentAlignment = VerticalAlignment;
            textBoxPERSISTENT.UndoLimit = 1;
            return textBoxPERSISTENT;
        }

        /// <summary>
        /// Any other row type yields null, which both generate methods check for.
        /// </summary>
        protected virtual ParameterViewModel GetParameter(DataGridCell cell, object dataItem)
        {
            BrowserParameterItem browserParameterItem = dataItem as BrowserParameterItem;
            if (dataItem is BrowserParameterItem)
                return browserParameterItem.ParameterViewModel;
            return null;
        }

        #endregion
    }
}
