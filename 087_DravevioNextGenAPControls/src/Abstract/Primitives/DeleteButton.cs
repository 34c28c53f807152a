namespace Dravevio.NextGenAP.Controls.Abstract.Primitives
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using Dravevio.NextGenAP.Core.BaseClasses;

    /// <summary>
    /// Interaction logic for Delete Button.
    /// </summary>
    public class DeleteButton : BaseElement, INonSelectable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteButton" /> class.
        /// </summary>
        public DeleteButton()
        {
            // The arrow cursor is set here so the button does not take over a different cursor
            // from the designer while hovered.
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Measures the visual tree and returns the size of the element.
        /// </summary>
        /// <param name="constraint">Defines the constraining size that is offered by the parent element.</param>
        /// <returns>Return the new size of the element.</returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // The button always claims 30 by 30, whatever space is offered.
            return new Size(30, 30);
        }

        /// <summary>
        /// Arranges the visual tree and returns the size of the element.
        /// </summary>
        /// <param name="arrangeBounds">Defines the constraining size that is offered by the parent element.</param>
        /// <returns>Returns the new size of the element.</returns>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            return new Size(30, 30);
        }

        /// <summary>
        /// Renders the element.
        /// </summary>
        /// <param name="drawingContext">Defines the drawing context.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            var buttonFillBrush = this.FindResource("DeleteButton_Fill.Brush") as Brush;
            var buttonOutlineBrush = this.FindResource("DeleteButton_Outline.Brush") as Brush;
            // The geometry is stored as a resource and parsed from its string form; a missing key
            // makes FindResource throw before anything is drawn.
            var deleteGeometry = Geometry.Parse(this.FindResource("DeleteButton_DeleteGeometry").ToString());

            // This shift moves the geometry, which is defined far from the origin, into the
            // button's own area; changing the path data needs this offset changed too.
            var moveDeleteButtonForRendering = new TranslateTransform(-489.6, -39.2);
            drawingContext.PushTransform(moveDeleteButtonForRendering);
            // The first shape is drawn at full size with the fill brush and sits behind the
            // smaller ones.
            drawingContext.DrawGeometry(buttonFillBrush, new Pen(buttonFillBrush, 1), deleteGeometry);

            // The scale applies on top of the shift, so the next shapes are drawn at 80 percent
            // inside the same moved space.
            var scaleTransform = new ScaleTransform(0.8, 0.8);
            drawingContext.PushTransform(scaleTransform);

            drawingContext.DrawGeometry(buttonOutlineBrush, new Pen(buttonOutlineBrush, 1), deleteGeometry);
            // The second geometry comes from a separate DeleteGeometry resource and is drawn at
            // the same 80 percent scale.
            deleteGeometry = Geometry.Parse(this.FindResource("DeleteGeometry").ToString());
            drawingContext.DrawGeometry(buttonFillBrush, new Pen(buttonFillBrush, 1), deleteGeometry);

            // Two pops match the two pushes, scale first then the shift, so no transform leaks
            // past this render.
            drawingContext.Pop();
            drawingContext.Pop();
        }
    }
}
