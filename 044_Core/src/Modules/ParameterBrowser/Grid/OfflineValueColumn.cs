/*
 * Builds the grid cells for offline parameter values, using the row's offline parameter view
 * model. For a discrete-list parameter, the display cell is the base class's editable control,
 * styled if it is a button, and a null or blank value is first set to 0. Other rows get the base
 * element, aligned to the column and bound to the row item.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.BaseClass;
using Core.Lib;

namespace Core.Modules.ParameterBrowser.Grid
{
    public class OfflineValueColumn : ValueColumn
    {
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            FrameworkElement element = base.GenerateElement(cell, dataItem);
            // A direct cast, so a non-row item throws, while null passes through to the check
            // below.
            BrowserParameterItem param = (BrowserParameterItem)dataItem;

            if (param != null)
            {
                ParameterViewModel editParam = (ParameterViewModel)param.OfflineParameterViewModel;

                if (editParam != null && editParam.Type == DriveParameterType.DiscreteList)
                {
                    // Whitespace counts as empty too, so a value of "  " is also replaced with 0.
                    if (editParam.ValueAsObject == null || string.IsNullOrWhiteSpace(editParam.ValueAsObject.ToString()))
                    {
                        // Prevent empty combos
                        editParam.ValueAsObject = 0;
                    }

                    // This control replaces the base element entirely, so the alignment and
                    // DataContext steps below never reach discrete-list cells.
                    object res = GetEditableControl(cell, dataItem, editParam);
                    Button butt = res as Button;

                    if (butt != null)
                    {
                        butt.SetResourceReference(Button.StyleProperty, "DataGridValueColumnButtonStyle");
                    }

                    return (FrameworkElement)res;
                }
            }

            element.HorizontalAlignment = HorizontalAlignment;
            element.VerticalAlignment = VerticalAlignment;

            TextBlock txt = element as TextBlock;

            if (txt != null)
            {
                // Binding the row item lets the text block's bindings resolve against this row.
                txt.DataContext = dataItem;
            }

            return element;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            BrowserParameterItem param = (BrowserParameterItem)dataItem;
            ParameterViewModel editParam = (ParameterViewModel)param.OfflineParameterViewModel;

            // Group rows and rows without an offline model get no editing element.
            if (editParam == null || param.IsGroup)
            {
                return null;
            }

            return (FrameworkElement)GetEditableControl(cell, dataItem, editParam);
        }
    }
}
