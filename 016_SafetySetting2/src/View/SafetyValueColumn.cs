/*
 * A WPF DataGrid text column that shows each row's SafetyParameter as a styled TextBlock. When a
 * row is edited, it shows a ComboBox for enumerated parameters and the base TextBox for all
 * others. The ComboBox writes the chosen name and its matching value back into the parameter, then
 * calls the SelectioUpdated callback. Width and visibility changes are copied into the ColumnWidth
 * dependency property. The HorizontalAlignment property sets the text alignment of both the
 * display and editing elements.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SafetySetting2.Models;

namespace SafetySetting2.View
{
    public class SafetyValueColumn : DataGridTextColumn
    {
        public static readonly DependencyProperty ColumnNameProperty = DependencyProperty.Register("ColumnName", typeof(string), typeof(SafetyValueColumn));
        public static readonly DependencyProperty ColumnWidthProperty = DependencyProperty.Register("ColumnWidth", typeof(double), typeof(SafetyValueColumn));
        /// <summary>
        /// Defaults to Stretch, which GetTextAlignment turns into Justify.
        /// </summary>
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(SafetyValueColumn), new UIPropertyMetadata(HorizontalAlignment.Stretch));
        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.Register("VerticalAlignment", typeof(VerticalAlignment), typeof(SafetyValueColumn), new UIPropertyMetadata(VerticalAlignment.Stretch));
        public SafetyValueColumn()
        {
        }

        /// <summary>
        /// Keeps ColumnWidth in step with the column. A Width change copies Width.Value. Collapsing
        /// sets it to 0, and any other visibility restores Width.Value. For example, width 120
        /// collapsed gives 0, and visible again gives 120.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == WidthProperty)
                ColumnWidth = Width.Value;

            else if (e.Property == VisibilityProperty)
                ColumnWidth = Visibility == Visibility.Collapsed ? 0 : Width.Value;
        }

        public string ColumnName
        {
            get { return (string)GetValue(ColumnNameProperty); }
            set { SetValue(ColumnNameProperty, value); }
        }

        public double ColumnWidth
        {
            get { return (double)GetValue(ColumnWidthProperty); }
            set { SetValue(ColumnWidthProperty, value); }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); }
            set { SetValue(HorizontalAlignmentProperty, value); }
        }
        /// <summary>
        /// Called from ComboBox_SelectionChanged only when the picked name is found in
        /// ValueNameList; it may be left null.
        /// </summary>
        public Action SelectioUpdated { get; set; }

        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(VerticalAlignmentProperty); }
            set { SetValue(VerticalAlignmentProperty, value); }
        }

        /// <summary>
        /// Wired to each ComboBox built by GenerateEditingComboElement. It returns with no change
        /// if the sender, its selection, its DataContext or the selected item is not of the
        /// expected type. Value gets the name first; ValueAsObject is set only if a list entry with
        /// that name exists.
        /// </summary>
        void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var cNew = sender as ComboBox;
            if (cNew == null) return;
            if (cNew.SelectedItem == null) return;
            var parameter = ((FrameworkElement)cNew).DataContext as SafetyParameter;
            var item = cNew.SelectedItem as ParameterItem;
            if (parameter == null) return;
            if (item == null) return;
            parameter.Value = item.Name;
            // Picking an item named "Off" copies the Value of the first entry named "Off" and
            // stops, so later entries with the same name are ignored.
            for (var i = 0; i < parameter.ValueNameList.Count; i++)
            {
                if(parameter.ValueNameList[i].Name== item.Name)
                {
                    parameter.ValueAsObject = parameter.ValueNameList[i].Value;
                    if (SelectioUpdated != null) SelectioUpdated();
                    break;
                }
            }
            // Set even when no list entry matched the name.
            parameter.IsValid = true;
        }
        /// <summary>
        /// The cast throws for a row item that is not a SafetyParameter, and a null item gives no
        /// editor. A null result from the combo helper means the parameter is not enumerated, so
        /// the base TextBox is used.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var a = (SafetyParameter)dataItem;
            if (a == null) return null;
           
            var f = GenerateEditingComboElement(a);

            if (f == null)
            {
                TextBox tb = (TextBox)base.GenerateEditingElement(cell, dataItem);
                tb.SetResourceReference(FrameworkElement.StyleProperty, "MUT04_SettingValue");

                tb.TextAlignment = GetTextAlignment();
                tb.VerticalContentAlignment = VerticalAlignment;
                return tb;
            }
            else
            {
                var com = f as ComboBox;
                if (com != null) com.SetResourceReference(FrameworkElement.StyleProperty, "SafetyValueComboBoxStyle");

                var button = f as Button;
                if (button != null) button.SetResourceReference(FrameworkElement.StyleProperty, "SafetyValueButtonStyle");

                return f;
            }
        }

        /// <summary>
        /// The TextBlock's DataContext is set to the row only when the row is a SafetyParameter;
        /// style and alignment are applied in every case.
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var generateElement = (FrameworkElement)base.GenerateElement(cell, dataItem);
            var txtValue = generateElement as TextBlock;
            var parameter = dataItem as SafetyParameter;
            
            if (txtValue != null)
            {
                if (parameter != null) txtValue.DataContext = dataItem;
                txtValue.TextAlignment = GetTextAlignment();
                txtValue.SetResourceReference(FrameworkElement.StyleProperty, "MUT04_SettingValue");
            }
            return generateElement;
        }


        /// <summary>
        /// Returns null for non-enumerated parameters so the caller falls back to a TextBox.
        /// Preselects the entry whose Name equals the parameter's current Value. With a null
        /// ValueNameList the ComboBox stays empty.
        /// </summary>
        FrameworkElement GenerateEditingComboElement(SafetyParameter a)
        {
            var driveParmeter = a;

            if (driveParmeter.ValueType != SafetyParameterType.Enumerated)
                return null;

            var cb1 = new ComboBox() {MinWidth = 140};
            cb1.DataContext = driveParmeter;

            if (driveParmeter.ValueNameList != null)
            {
                cb1.ItemsSource = driveParmeter.ValueNameList;
                cb1.DisplayMemberPath = "Name";

                var currentItem = driveParmeter.ValueNameList.FirstOrDefault(p => p.Name == driveParmeter.Value);
                if (currentItem != null) cb1.SelectedItem = currentItem;
            }
            // Subscribed after the preselection, so setting the initial item does not write back
            // to the parameter.
            cb1.SelectionChanged+=ComboBox_SelectionChanged;
            return cb1;
        }

        /// <summary>
        /// Maps layout alignment to text alignment, with Stretch becoming Justify. Any value
        /// outside the four named ones throws.
        /// </summary>
        protected TextAlignment GetTextAlignment()
        {
            switch (HorizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    return TextAlignment.Center;
                case HorizontalAlignment.Left:
                    return TextAlignment.Left;
                case HorizontalAlignment.Right:
                    return TextAlignment.Right;
                case HorizontalAlignment.Stretch:
                    return TextAlignment.Justify;
                default:
                    throw new ArgumentOutOfRangeException("HorizontalAlignment", "Unsupported horizontal alignment.");
            }
        }
    }
}
