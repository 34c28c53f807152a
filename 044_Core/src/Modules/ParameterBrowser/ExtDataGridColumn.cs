/*
 * A DataGrid text column that adds bindable dependency properties for a column name, a tag and
 * horizontal and vertical alignment, and applies the alignments to the cells it builds. Display
 * cells get a TextBlock with ellipsis trimming and one style resource. Editing cells get a TextBox
 * with another style resource. Both paths turn HorizontalAlignment into a TextAlignment through
 * GetTextAlignment, and the alignments are read each time a cell element is generated.
 */
namespace Core.Modules.ParameterBrowser
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Core.Lib.BaseClass;

    /// <summary>
    /// extension DataGridColumn object that provides data binding support for ExtDataGridColumn.ColumnName property
    /// </summary>
    public class ExtDataGridColumn : DataGridTextColumn
    {
        /// <summary>
        /// Registered without metadata, so the name is null until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty ColumnNameProperty =
            DependencyProperty.Register("ColumnName", typeof(string), typeof(ExtDataGridColumn));

        /// <summary>
        /// The default Stretch maps to TextAlignment.Justify in GetTextAlignment, so columns that
        /// never set this property justify their text.
        /// </summary>
        public static readonly DependencyProperty HorizontalAlignmentProperty =
            DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(ExtDataGridColumn),
                new UIPropertyMetadata(HorizontalAlignment.Stretch));

        public static readonly DependencyProperty TagProperty =
            DependencyProperty.Register("Tag", typeof(object), typeof(ExtDataGridColumn));

        public static readonly DependencyProperty VerticalAlignmentProperty =
            DependencyProperty.Register("VerticalAlignment", typeof(VerticalAlignment), typeof(ExtDataGridColumn),
                new UIPropertyMetadata(VerticalAlignment.Stretch));

        public string ColumnName
        {
            get { return (string)this.GetValue(ColumnNameProperty); }
            set { this.SetValue(ColumnNameProperty, value); }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)this.GetValue(HorizontalAlignmentProperty); }
            set { this.SetValue(HorizontalAlignmentProperty, value); }
        }

        public object Tag
        {
            get { return this.GetValue(TagProperty); }
            set { this.SetValue(TagProperty, value); }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)this.GetValue(VerticalAlignmentProperty); }
            set { this.SetValue(VerticalAlignmentProperty, value); }
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            // The cast relies on the base DataGridTextColumn returning its TextBox editor.
            var textBox = (TextBox)base.GenerateEditingElement(cell, dataItem);

            // A resource reference looks up the style by key at runtime, so the editor follows
            // later changes to the "DataGridCell" resource.
            textBox.SetResourceReference(FrameworkElement.StyleProperty, "DataGridCell");
            textBox.TextAlignment = this.GetTextAlignment();
            // Only the editing element uses the vertical alignment; display TextBlocks in
            // GenerateElement ignore it.
            textBox.VerticalContentAlignment = this.VerticalAlignment;
            return textBox;
        }

        /// <summary>
        /// Generates the element.
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="dataItem"></param>
        /// <returns></returns>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var element = base.GenerateElement(cell, dataItem);

            // If the base returns something other than a TextBlock, the element is returned
            // unchanged, with no trimming, alignment or style.
            if (element is TextBlock textBlock)
            {
                textBlock.TextTrimming = TextTrimming.CharacterEllipsis;

                if (dataItem is BrowserParameterItem)
                {
                    // Setting the item as DataContext lets bindings in the "DataGridCellParameter"
                    // style resolve against the parameter item itself.
                    textBlock.DataContext = dataItem;
                }

                textBlock.TextAlignment = this.GetTextAlignment();
                textBlock.SetResourceReference(FrameworkElement.StyleProperty, "DataGridCellParameter");
            }

            return element;
        }

        /// <summary>
        /// Gets the text alignment.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        protected TextAlignment GetTextAlignment()
        {
            // Left, Center and Right map to the same TextAlignment, for example Right gives
            // TextAlignment.Right, while Stretch has no text equivalent and becomes Justify.
            switch (this.HorizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    return TextAlignment.Center;

                case HorizontalAlignment.Left:
                    return TextAlignment.Left;

                case HorizontalAlignment.Right:
                    return TextAlignment.Right;

                case HorizontalAlignment.Stretch:
                    return TextAlignment.Justify;
            }

            // Reached only for a value outside the four named members, such as an integer cast to
            // HorizontalAlignment.
            throw new ArgumentOutOfRangeException(nameof(HorizontalAlignment), "HorizontalAlignment is not supported");
        }
    }
}
