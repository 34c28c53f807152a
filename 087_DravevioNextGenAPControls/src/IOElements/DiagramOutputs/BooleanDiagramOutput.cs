/*
 * Draws a boolean output as an arrow-shaped outline with a notch cut into its left edge,
 * optionally labelled with its short name, and exposes a check box bound to its Value. The static
 * constructor measures one spare BooleanIoElement and one spare BooleanDiagramOutput to capture
 * default sizes. Every instance's size and the shared outline from GetFigure are derived from
 * those cached sizes. OnRender and DrawDiagramOutputElement both take their outline from
 * GetFigure, so the painted shape and the figure handed to callers match.
 */
namespace Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Media;
    using Dravevio.NextGenAP.Controls.Resources;
    using global::Core.Lib.Extensions;
    using Dravevio.NextGenAP.Core.BaseClasses;
    using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
    using Dravevio.NextGenAP.Controls.Abstract;
    using Dravevio.NextGenAP.Controls.Abstract.Primitives;

    public class BooleanDiagramOutput : BaseDiagramOutputElement<bool>
    {
        public BooleanDiagramOutput(string name, string shortName) : this()
        {
            DisplayName = name;
            ShortName = shortName;
        }

        private static volatile BooleanIoElement _matchingBlockIoElement;
        private static volatile BooleanDiagramOutput _portCache;
        private static Size defaultPortSize;
        private static Size defaultSize;
        internal readonly BooleanValueCheckBoxControl ValueCheckBox;

        /// <summary>
        /// Order matters here: defaultPortSize must be set before _portCache is built, because that
        /// instance's constructor calls InitializeElement, which reads defaultPortSize. defaultSize
        /// is then read from the measured instance.
        /// </summary>
        static BooleanDiagramOutput()
        {
            if (_matchingBlockIoElement == null)
            {
                _matchingBlockIoElement = new BooleanIoElement();
                _matchingBlockIoElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                _matchingBlockIoElement.DetachBehaviors();
                defaultPortSize = _matchingBlockIoElement.DefaultSize;
            }

            if (_portCache == null)
            {
                _portCache = new BooleanDiagramOutput();
                _portCache.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                _portCache.DetachBehaviors();
                defaultSize = _portCache.DefaultSize;
            }
        }

        /// <summary>
        /// The check box's IsChecked is bound to Value with this element as the explicit source, so
        /// toggling the box writes Value and changes to Value update the box.
        /// </summary>
        public BooleanDiagramOutput()
        {
            this.ValueCheckBox = new BooleanValueCheckBoxControl();
            this.InitializeElement();
            this.ValueCheckBox.DataContext = this;

            var valueBinding = new Binding(nameof(Value));
            valueBinding.Source = this;
            this.ValueCheckBox.SetBinding(ToggleButton.IsCheckedProperty, valueBinding);
        }

        protected override void InitializeElement()
        {
            // The element is 1.5 times as wide and twice as tall as the matching port, e.g. a
            // 20x10 port gives 30x20.
            this._defaultSize = new Size(defaultPortSize.Width * 1.5, defaultPortSize.Height * 2);
        }

        public static PathFigure GetFigure()
        {
            Size size;
            Size defaultPortSize;
            double yOffset;

            size = BooleanDiagramOutput.defaultSize;
            defaultPortSize = BooleanDiagramOutput.defaultPortSize;
            // With size 30x20 and port 20x10, yOffset is (20 - 10) / 2 - 0.5 = 4.5. The points
            // then trace (0,0), (about 22.6,0), the tip at (35,10), (about 22.6,20), (0,20),
            // (0,15.5), the notch apex at (about 6.7,10) and (0,4.5). The tip reaches 5 units past
            // the width.
            yOffset = ((size.Height - defaultPortSize.Height) / 2) - 0.5;

            List<Point> pointList = new List<Point>()
            {
				new Point(0, 0),
				new Point((size.Width/1.7) + 5, 0),
				new Point(size.Width + 5, size.Height / 2),
				new Point((size.Width / 1.7) + 5, size.Height),
				new Point(0, size.Height),
				new Point(0, size.Height - yOffset),
				new Point(defaultPortSize.Width / 3, size.Height / 2),
				new Point(0, yOffset)
            };
            // The figure is closed so the last point joins back to (0,0), and the segment is
            // created stroked.
            return new PathFigure()
            {
                Segments = { new PolyLineSegment(pointList, true) },
                IsClosed = true
            };
        }

        /// <summary>
        /// Both brushes switch on IsSelected. A resource found under the key that is not a Brush
        /// yields null through the as cast.
        /// </summary>
        public override Brush FillBrush => this.IsSelected
                    ? this.FindResource("BooleanOutput.Fill.Selected") as Brush
                    : this.FindResource("BooleanOutput.Fill") as Brush;

        public override Brush BorderBrush => this.IsSelected
                    ? this.FindResource("BooleanOutput.Stroke.Selected") as Brush
                    : this.FindResource("BooleanOutput.Stroke") as Brush;

        /// <summary>
        /// The whole drawing is shifted by (x, y) through a pushed transform, which the Pop at the
        /// end removes again.
        /// </summary>
        public void Render(DrawingContext drawingContext, double x, double y)
        {
            Brush foregroundBrush = this.IsSelected
                    ? this.FindResource("Control.Foreground.Selected") as Brush
                    : this.FindResource("Control.Foreground") as Brush;

            var figure = GetFigure();

            FormattedText formattedText;
            int integer;

            drawingContext.PushTransform(new TranslateTransform(x, y));

            drawingContext.DrawGeometry(FillBrush, new Pen(BorderBrush, 1), new PathGeometry(new List<PathFigure>() { figure }));

            // Text is drawn only in ShortName display mode and only when the short name has
            // visible characters.
            if (!string.IsNullOrWhiteSpace(this.ShortName) && this.DisplayMode == IoDisplayMode.ShortName)
            {
                integer = 11;

                formattedText = new FormattedText(this.ShortName, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    ResourceConstants.DefaultTypeface, integer, foregroundBrush, this.GetPixelsPerDip());
                formattedText.Trimming = TextTrimming.CharacterEllipsis;
                // For a width of 30, the text may use 24 units starting at x = 6, and it is
                // centred vertically against the element height. Longer names are cut with an
                // ellipsis.
                formattedText.MaxTextWidth = ((2 * DefaultSize.Width) / 3) + 4;

                drawingContext.DrawText(formattedText, new Point(DefaultSize.Width / 3 - 4,
                    DefaultSize.Height / 2 - formattedText.Height / 2));
            }

            drawingContext.Pop();
        }

        /// <summary>
        /// Painting itself goes through Render at the origin.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            this.Render(drawingContext, 0, 0);
        }

        /// <summary>
        /// The caller's figure reference is replaced by a fresh outline from GetFigure.
        /// </summary>
        public override void DrawDiagramOutputElement(ref PathFigure figure)
        {
            figure = GetFigure();
        }

        protected override BaseBlockIoElement GetMatchingBlockIoElementInternal()
        {
            // Each call builds a new block element carrying this output's display name.
            return new BooleanIoElement(this.DisplayName);
        }

        protected override Brush GetLabelBackgroundBrush()
        {
            return this.FindResource("BooleanOutput.Fill") as Brush;
        }

        protected override Brush GetLabelTextBoxBackgroundBrush()
        {
            return this.FindResource("BooleanOutput.TextBox.Background") as Brush;
        }

        protected override Brush GetLabelForegroundBrush()
        {
            return this.FindResource("Control.Foreground") as Brush;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            Size ret = base.MeasureOverride(constraint);

            // The tooltip is cleared after every base measure pass.
            this.ToolTip = null;

            return ret;
        }
    }
}
