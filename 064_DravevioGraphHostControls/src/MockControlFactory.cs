/*
 * Chooses an editor element for a parameter view model by its type and value names. Dynamic area
 * and dynamic bit parameters get an editable combo box, and so does any other non-table parameter
 * with value names. Table parameters get a text box showing the value. Everything else gets a text
 * box that reads "BINDING ERROR". Combo boxes start with the parameter value as text, and their
 * items come from the view model's ValueList when that list has entries.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Data;

namespace Dravevio.GraphHost.Controls
{
    /// <summary>
    /// Provisional testing factory implementation.
    /// </summary>
    internal class MockControlFactory : IParameterEditControl
    {
        public FrameworkElement GetControl(ParameterViewModel driveParameter)
        {
            // These two types get a combo box whatever their value names hold.
            if ((driveParameter.Type == DriveParameterType.DYNAMIC_AREA) || 
                driveParameter.Type == DriveParameterType.DYNAMIC_BIT)
            {
                var combo = new ComboBox();
                combo.IsEditable = true;
                combo.Text = driveParameter.Value;
                this.BindComboBox(driveParameter, combo);
                return combo;

            }
            else if (driveParameter.Type == DriveParameterType.TABLE)
            {
                // TABLE is tested before value names, so a table parameter always gets a plain
                // text box holding its value.
                var textEdit = new TextBox();
                textEdit.Text = "test";
                textEdit.Text = driveParameter.Value;
                return textEdit;
            }
            else if (driveParameter.Parameter.ValueNames != null && driveParameter.Parameter.ValueNames.Count > 0)
            {
                var combo = new ComboBox();
                combo.IsEditable = true;
                combo.Text = driveParameter.Value;
                this.BindComboBox(driveParameter, combo);
                return combo;
            }
            else
            {
                // Reached only when the type is none of the above and ValueNames is null or empty.
                var factory0 = new TextBox();
                factory0.Text = "BINDING ERROR";
                return factory0;
            }

        }

        /// <summary>
        /// When ValueList is null or empty, nothing is bound and the combo shows only the text set
        /// by the caller.
        /// </summary>
        private void BindComboBox(ParameterViewModel driveParameter, ComboBox combo)
        {
            if(driveParameter.ValueList != null && driveParameter.ValueList.Count > 0)
            {
                var itemsBinding = new Binding();
                itemsBinding.Path = new PropertyPath("ValueList");
                itemsBinding.Source = driveParameter;
                // Items are shown by their Name property, and ItemsSource follows the view model's
                // ValueList through the binding.
                combo.DisplayMemberPath = "Name";
                combo.SetBinding(ComboBox.ItemsSourceProperty, itemsBinding);        
            }
        }
    }
}
