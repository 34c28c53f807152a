/*
 * Draws a numeric diagram output as a WPF element whose outline is a fixed path: a box with a
 * half-ellipse bulging out on the right and a concave notch cut into its left edge. The static
 * constructor measures one spare NumericIoElement and one spare instance of this class, and stores
 * their sizes in two shared fields. GetFigure, InitializeElement and Render all read those shared
 * sizes. OnRender and DrawDiagramOutputElement both go through GetFigure, so every instance gets
 * the same outline whatever its own size. Fill, border and text brushes come from resources chosen
 * by selection state.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Core.Extensions;
using Core.Lib.Extensions;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.ComponentModel;
using System.Windows.Automation.Peers;
using Dravevio.NextGenAP.Controls.Resources;
using Dravevio.NextGenAP.Core.BaseClasses;

namespace Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs
{
    public class NumericDiagramOutput : BaseDiagramOutputElement<double>
    {
        public NumericDiagramOutput(string name, string shortName) : this()
        {
            DisplayName = name;
            ShortName = shortName;
        }

        /// <summary>Whether the parameter's address (its model) is shown in the card instead of the value.</summary>
        public bool ShowModelInCard { get; set; }

        /// <summary>Whether the diagram shows the parameter's address together with its value.</summary>
        public bool ShowModelAndValueInDiagram { get; set; }

        /// <summary>
        /// Spare block element whose measured DefaultSize becomes the shared element size.
        /// </summary>
        private static volatile NumericIoElement _defaultElement;

        private static readonly Size _defaultElementSize;

        /// <summary>
        /// Spare instance of this class whose DefaultSize becomes the shared minimum size used by
        /// GetFigure.
        /// </summary>
        private static volatile NumericDiagramOutput _defaultNumericDiagramOutput;

        private static readonly Size _minimumSize;

        /// <summary>
        /// Order matters here: _defaultElementSize is assigned before the spare
        /// NumericDiagramOutput is built, because InitializeElement derives an instance's default
        /// size from it.
        /// </summary>
        static NumericDiagramOutput()
        {
            if (_defaultElement == null)
            {
                _defaultElement = new NumericIoElement();
                // An infinite constraint lets the element measure to its natural size before its
                // DefaultSize is read.
                _defaultElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                _defaultElement.DetachBehaviors();
            }

            _defaultElementSize = _defaultElement.DefaultSize;

            if (_defaultNumericDiagramOutput == null)
            {
                _defaultNumericDiagramOutput = new NumericDiagramOutput();
                _defaultNumericDiagramOutput.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                _defaultNumericDiagramOutput.DetachBehaviors();
            }

            _minimumSize = _defaultNumericDiagramOutput.DefaultSize;

        }

        public NumericDiagramOutput()
        {
        }

        protected override void InitializeElement()
        {
            // Same width as the block element but twice its height, e.g. a 60x20 element gives
            // 60x40.
            _defaultSize = new Size(_defaultElementSize.Width, _defaultElementSize.Height * 2);
        }

        public static PathFigure GetFigure()
        {
            // Uses only the shared static sizes, never this instance's size, so the outline is
            // identical for all instances.
            Size currentSize = _minimumSize;
            Size elementSize = _defaultElementSize;
            // Vertical inset of the left notch. With a 60x40 minimum size and a 60x20 element it
            // is (40 - 20) / 2 - 0.5 = 9.5, so the notch spans y = 9.5 to 30.5.
            double hide = (currentSize.Height - elementSize.Height) / 2 - 0.5;

            PathFigure figure = new PathFigure();            

            // StartPoint is left at its default (0,0), so this first line has zero length.
            figure.Segments.Add(new LineSegment(new Point(0, 0), true));
            figure.Segments.Add(new LineSegment(new Point(currentSize.Width / 1.7 + 10, 0), true));
            // Clockwise arc from the top-right point down to the bottom with radii W/1.7 and H/2,
            // bulging the right side outward. With W = 60 the arc ends sit at x ≈ 45.3.
            figure.Segments.Add(new ArcSegment(new Point(currentSize.Width / 1.7 + 10, currentSize.Height), new Size(currentSize.Width / 1.7, currentSize.Height / 2), 0, false, SweepDirection.Clockwise, true));
            figure.Segments.Add(new LineSegment(new Point(currentSize.Width / 1.7 + 10, currentSize.Height), true));
            figure.Segments.Add(new LineSegment(new Point(0, currentSize.Height), true));
            figure.Segments.Add(new LineSegment(new Point(0, currentSize.Height - hide), true));
            // Counterclockwise arc back up the left edge with radii of a third of the element
            // width and half its height, forming the concave notch. IsClosed then joins (0, hide)
            // back to (0,0).
            figure.Segments.Add(new ArcSegment(new Point(0, hide), new Size(elementSize.Width / 3, elementSize.Height / 2), 0, false, SweepDirection.Counterclockwise, true));
            figure.IsClosed = true;

            return figure;
        }

        public override Brush FillBrush => this.IsSelected ? FindResource("CommonDiagramOutputSelectedFillBrush") as Brush : FindResource("CommonDiagramOutputFillBrush") as Brush;

        public override Brush BorderBrush => this.IsSelected ? FindResource("CommonDiagramOutputSelectedStrokeBrush") as Brush : FindResource("CommonDiagramOutputStrokeBrush") as Brush;

        public void Render(DrawingContext drawingContext, double x, double y)
        {            
            var foregroundBrush = this.IsSelected ? FindResource("CommonDiagramOutputSelectedForegroundBrush") as Brush : FindResource("CommonDiagramOutputForegroundBrush") as Brush;
            var figure = GetFigure();
            var fontSize = 11;

            var numberFormattedText = new FormattedText(
                ShortName ?? string.Empty,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                ResourceConstants.DefaultTypeface,
                fontSize,
                foregroundBrush,
                this.GetPixelsPerDip());
            numberFormattedText.Trimming = TextTrimming.CharacterEllipsis;
            // Caps the label so it is trimmed with an ellipsis. With W = 60, 2 * 60 / 3 + 4 = 44.
            numberFormattedText.MaxTextWidth = 2 * DefaultSize.Width / 3 + 4;
            
            // Shifts everything drawn afterwards by (x, y). The Pop at the end must match this
            // push, or later drawing on the same context stays offset.
            drawingContext.PushTransform(new TranslateTransform(x, y));

            drawingContext.DrawGeometry(this.FillBrush, new Pen(this.BorderBrush, 1), new PathGeometry(new List<PathFigure> { figure }));

            // The label is drawn only in ShortName display mode and only when the short name has
            // visible text.
            if (!string.IsNullOrWhiteSpace(ShortName) && this.DisplayMode == IoDisplayMode.ShortName)
            {
                // Starts a third of the width in, plus 2, and centres the text vertically on the
                // default height.
                drawingContext.DrawText(numberFormattedText, new Point(DefaultSize.Width / 3 + 2, DefaultSize.Height / 2 - numberFormattedText.Height / 2));
            }

            drawingContext.Pop();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            this.Render(drawingContext, 0, 0);
        }

        public override void DrawDiagramOutputElement(ref PathFigure figure)
        {
            figure = GetFigure();
        }

        protected override BaseBlockIoElement GetMatchingBlockIoElementInternal()
        {
            return new NumericIoElement(DisplayName);
        }

        public override Rect GetBounds()
        {
            // Converts the block-relative position into absolute coordinates by adding the parent
            // block's X and Y. Five units are added to the measured width.
            return new Rect(DiagramOutputPlaceholder.ParentBlock.X + this.X, DiagramOutputPlaceholder.ParentBlock.Y + this.Y, this.DesiredSize.Width + 5, this.DesiredSize.Height);
        }

        protected override Brush GetLabelBackgroundBrush()
        {
            return FindResource("NumericDiagramOutputLabelBackgroundBrush") as Brush;
        }

        protected override Brush GetLabelTextBoxBackgroundBrush()
        {
            return FindResource("NumericDiagramOutputLabelTextBoxBackgroundBrush") as Brush;
        }

        protected override Brush GetLabelForegroundBrush()
        {
            return FindResource("NumericDiagramOutputLabelForegroundBrush") as Brush;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            var size = base.MeasureOverride(constraint);
            // Clears any tooltip on every measure pass after the base measurement.
            ToolTip = null;
            return size;
        }
    }
}
