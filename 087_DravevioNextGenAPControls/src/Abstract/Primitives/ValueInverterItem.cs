namespace Dravevio.NextGenAP.Controls.Abstract.Primitives
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// This is the class for an ExtensionHandle of a ValueInverter element.
    /// </summary>
    public class ValueInverterItem : Control
    {
        /// <summary>
        /// Gets or sets the input type of the input grip.
        /// </summary>
        public ValueInverter.ValueInverterType ValueType;

        /// <summary>
        /// Gets or sets the parent inverter.
        /// </summary>
        public ValueInverter ParentInverter;

        /// <summary>
        /// Defines the index of the grip.
        /// </summary>
        public int Index;

        /// <summary>
        /// Initializes a new instance of the <see cref="ValueInverterItem" /> class.
        /// </summary>
        /// <param name="index">defines the index of the grip.</param>
        /// <param name="type">sets inverter or passer.</param>
        /// <param name="parentInverter">sets the inverter element as first parent.</param>
        public ValueInverterItem(int index, ValueInverter.ValueInverterType type, ValueInverter parentInverter)
        {
            this.ParentInverter = parentInverter;
            this.Index = index;
            this.ValueType = type;
        }

        /// <summary>
        /// Measures the visual tree and returns the size of the element.
        /// </summary>
        /// <param name="constraint">defines the constraining size that is offered by the parent element.</param>
        /// <returns>returns the new size of the element.</returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // The marker always takes ValueInverter.ValueSize, whatever space the parent offers, so
            // the inverter controls every marker's size.
            return ValueInverter.ValueSize;
        }

        /// <summary>
        /// Arranges the visual tree and returns the size of the element.
        /// </summary>
        /// <param name="arrangeSize">defines the constraining size that is offered by the parent element.</param>
        /// <returns>returns the new size of the element.</returns>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Arrange returns the same fixed size as measure so the drawn area and the layout slot
            // match.
            return ValueInverter.ValueSize;
        }

        /// <summary>
        /// Renders the element.
        /// </summary>
        /// <param name="dc">Defines the drawing context.</param>
        protected override void OnRender(DrawingContext dc)
        {
            // Both brushes come from the theme; if a key is missing FindResource throws, and a
            // resource that is not a Brush becomes null through the as cast.
            var whiteBrush = this.FindResource("System.Brush.Editing.InverterExtension.Fill") as Brush;
            var blackBrush = this.FindResource("System.Brush.Editing.InverterExtension.Border") as Brush;
            // The pen is built on every render, so a theme change shows up on the next redraw.
            var blackPen = new Pen(blackBrush, 1.0);

            // Only Normal and Inverted draw anything; any other type leaves the marker blank.
            if (this.ValueType == ValueInverter.ValueInverterType.Normal)
            {
                this.DrawPasser(dc, blackPen, whiteBrush);
            }
            else if (this.ValueType == ValueInverter.ValueInverterType.Inverted)
            {
                this.DrawInverted(dc, blackPen, whiteBrush);
            }
        }

        /// <summary>
        /// Draws a horizontal line.
        /// </summary>
        /// <param name="drawingContext">The DrawingContext to draw this element.</param>
        /// <param name="pen">The pen for the line.</param>
        /// <param name="brush">The brush for the rect.</param>
        internal void DrawPasser(DrawingContext drawingContext, Pen pen, Brush brush)
        {
            // The fill has no outline, so the background covers the whole tile without adding a
            // border.
            drawingContext.DrawRectangle(brush, null, new Rect(0.0, 0.0, this.DesiredSize.Width, this.DesiredSize.Height));
            // The line runs edge to edge at half height, so it meets the wires on both sides of
            // the marker.
            drawingContext.DrawLine(pen, new Point(0.0, this.DesiredSize.Height / 2.0), new Point(this.DesiredSize.Width, this.DesiredSize.Height / 2.0));
        }

        /// <summary>
        /// Draws a circle.
        /// </summary>
        /// <param name="drawingContext">The drawing context.</param>
        /// <param name="pen">The outline pen.</param>
        /// <param name="brush">The fill brush.</param>
        internal void DrawInverted(DrawingContext drawingContext, Pen pen, Brush brush)
        {
            // The background is filled first so the circle sits on an opaque tile.
            drawingContext.DrawRectangle(brush, null, new Rect(0.0, 0.0, this.DesiredSize.Width, this.DesiredSize.Height));
            // Both radii use the width, so the circle stays round only while it fits the height;
            // the minus one keeps the 1-pixel pen inside the tile, e.g. width 10 gives radius 4.
            drawingContext.DrawEllipse(brush, pen, new Point(this.DesiredSize.Width / 2.0, this.DesiredSize.Height / 2.0), (this.DesiredSize.Width / 2.0) - 1.0, (this.DesiredSize.Width / 2.0) - 1.0);
        }
    }
}
