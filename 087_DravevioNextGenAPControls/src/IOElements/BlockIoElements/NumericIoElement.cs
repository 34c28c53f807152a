/*
 * Defines a numeric block element drawn as a rectangle closed on its right by a half-elliptical
 * arc, with a matching arc used as its input placeholder. The static GetFigure builds that outline
 * from the size of a shared default instance, not from the instance that asks for it. Render fills
 * and strokes the outline with resource brushes chosen by selection state and by whether ShortName
 * is set, then may draw a trimmed short-name label. During measuring, a tooltip is attached only
 * while the value viewer is a child, and ConvertsToStandAloneInput installs numeric output
 * placeholders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders;
using Dravevio.NextGenAP.Controls.Resources;
using Core.Lib.Extensions;

namespace Dravevio.NextGenAP.Controls.IOElements.BlockIoElements
{
    public partial class NumericIoElement : BaseBlockIoElement<double>
    {
        /// <summary>
        /// Shared instance whose DefaultSize gives the static GetFigure its dimensions; it is built
        /// when the type initializes, so its constructor also sets up a value viewer.
        /// </summary>
        private static NumericIoElement defaultNumericIoElement = new NumericIoElement();

        public NumericIoElement()
        {
            InitializeNumericValueViewer();
        }

        public NumericIoElement(string name, string shortName = null) : this()
        {
            DisplayName = name;
            ShortName = shortName;
        }

        public NumericIoElement(string name, string shortName, IEnumerable<Type> allowedIoGroups): this(name, shortName)
        {
            // The constructor chain runs the parameterless constructor, then sets the names, then
            // appends these groups to any already allowed.
            AllowedIoGroups.AddRange(allowedIoGroups);
        }


        protected override void OnRender(DrawingContext drawingContext)
        {
            Render(drawingContext);
        }

        public override void DrawInputPlaceholder(PathFigure figure, Point startPoint)
        {
            // Only the segments are copied into the caller's figure, so they continue from its
            // current point; StartingPoint and BorderBrush are not used here.
            GetInputPlaceholderDrawingData(startPoint).PathSegments.ToList().ForEach(x => figure.Segments.Add(x));
        }

        public override PlaceholderDrawingData GetInputPlaceholderDrawingData(Point startPoint)
        {
            // With a default size of 60 by 24, the arc ends 24 above startPoint and has radii 20
            // by 12.
            var placeholderRadius = _defaultSize.Width / 3;
            var placeholderHeight = _defaultSize.Height;

            var placeholderDrawingData = new PlaceholderDrawingData
            {
                StartingPoint = startPoint,
                BorderBrush = BorderBrush
            };

            var placeholderSegments = new PathSegmentCollection();
            // A counterclockwise large arc that goes straight up by the full height bulges
            // outward, matching the outline's rounded right side.
            placeholderSegments.Add(new ArcSegment(new Point(startPoint.X, startPoint.Y - placeholderHeight),
                new Size(placeholderRadius, placeholderHeight / 2), 90, true, SweepDirection.Counterclockwise, true));

            placeholderDrawingData.PathSegments = placeholderSegments;
            return placeholderDrawingData;
        }

        public override void DrawBlockIoElement(ref PathFigure figure)
        {
            // The incoming figure is replaced, not extended; the ref parameter exists so the
            // caller receives the new object.
            figure = GetFigure();
        }

        public static PathFigure GetFigure()
        {
            var defaultSize = defaultNumericIoElement.DefaultSize;

            var figure = new PathFigure();
            figure.Segments.Add(new LineSegment(new Point(0, 0), true));
            // With a width of 60 and a height of 24, the top edge ends at (50, 0), and the
            // clockwise arc with radii 20 by 12 reaches (50, 24) while bulging to the right.
            figure.Segments.Add(new LineSegment(new Point(2 * defaultSize.Width / 3 + 10, 0), true));
            figure.Segments.Add(new ArcSegment(
                new Point(2 * defaultSize.Width / 3 + 10, defaultSize.Height), new Size(defaultSize.Width / 3, defaultSize.Height / 2),
                90, true,
                SweepDirection.Clockwise, true));
            figure.Segments.Add(new LineSegment(new Point(0, defaultSize.Height), true));

            // Closing adds the left edge from (0, height) back to the origin.
            figure.IsClosed = true;

            return figure;
        }

        public override Brush FillBrush
        {
            get
            {
                // An empty ShortName overrides selection, so such elements keep this fill even
                // while selected.
                if (string.IsNullOrEmpty(ShortName))
                    return FindResource(ResourceConstants.NumericElementBackgroundSelectedIsNullBrush) as Brush;

                return IsSelected
                    ? FindResource(ResourceConstants.NumericElementBackgroundSelectedBrush) as Brush
                    : FindResource(ResourceConstants.NumericElementBackgroundBrush) as Brush;
            }
        }

        public override Brush BorderBrush
        {
            get
            {
                return IsSelected
                    ? FindResource(ResourceConstants.NumericElementBorderSelectedBrush) as Brush
                    : FindResource(ResourceConstants.NumericElementBorderBrush) as Brush;
            }
        }

        public void Render(DrawingContext drawingContext, double x = 0, double y = 0)
        {
            // Used as the label's font size in device-independent units.
            double labelOffset = 11.0;

            // Everything drawn until the matching Pop is shifted by (x, y), so callers can place
            // the element inside a larger drawing.
            drawingContext.PushTransform(new TranslateTransform(x, y));

            // This brush colours the label text; the outline uses BorderBrush, which resolves the
            // same resources.
            var brush = IsSelected
                ? FindResource(ResourceConstants.NumericElementBorderSelectedBrush) as Brush
                : FindResource(ResourceConstants.NumericElementBorderBrush) as Brush;
            var figure = GetFigure();

            // The selected outline is drawn one unit thicker.
            var strokeThickness = IsSelected ? 3 : 2;
            drawingContext.DrawGeometry(FillBrush, new Pen(BorderBrush, strokeThickness), new PathGeometry(new List<PathFigure> { figure }));

            // A whitespace-only ShortName passes the IsNullOrEmpty check in FillBrush but gets no
            // label here.
            if (!string.IsNullOrWhiteSpace(ShortName) && DisplayMode == IoDisplayMode.ShortName)
            {
                // creates the label
                var text = new FormattedText(ShortName,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    ResourceConstants.DefaultTypeface,
                    labelOffset,
                    brush,
                    this.GetPixelsPerDip())
                {
                    MaxTextWidth = DefaultSize.Width - 2
                };
                // Text wider than two units less than the element's width ends in an ellipsis
                // instead of overflowing.
                text.Trimming = TextTrimming.CharacterEllipsis;

                // shows the label inside the display
                var textLocation = new Point(1, DefaultSize.Height / 2 - text.Height / 2);
                // The label is placed one unit from the left and centred vertically.
                drawingContext.DrawText(text, textLocation);
            }

            drawingContext.Pop();
        }

        protected override Brush GetLabelBackgroundBrush()
        {
            return FindResource(ResourceConstants.NumericElementLabelBackgroundBrush) as Brush;
        }

        protected override Brush GetLabelTextBoxBackgroundBrush()
        {
            return FindResource(ResourceConstants.NumericElementLabelEditorBackground) as Brush;
        }

        protected override Brush GetLabelForegroundBrush()
        {
            return FindResource(ResourceConstants.NumericElementLabelForegroundBrush) as Brush;
        }

        public override void ConvertsToStandAloneInput()
        {
            // Placeholder is replaced on every call, while an existing diagram placeholder is kept
            // and only re-parented to this element.
            Placeholder = new NumericOutputPlaceholder();
            if (DiagramOutputPlaceholder == null)
                DiagramOutputPlaceholder = new NumericDiagramOutputPlaceholder();
            DiagramOutputPlaceholder.ParentIoElement = this;
        }

        protected override UIElement GetValueViewer()
        {
            if (ValueViewBox.Child is TextBlock box)
            {
                // Only a TextBlock child gets its foreground set, and the choice depends on
                // whether ShortName is empty.
                box.Foreground = string.IsNullOrEmpty(ShortName) ? FindResource(ResourceConstants.NumericTextBlockForegroundSelectedBrush)
                    as Brush : FindResource(ResourceConstants.NumericElementBorderBrush) as Brush;
            }

            return ValueViewBox;
        }

        protected override void ArrangeViewer(UIElement element, Size arrangeBounds)
        {
            // A missing viewer is skipped, so no arrange happens.
            if (element == null)
                return;

            // The viewer sits at the left edge and is centred vertically using this element's
            // DesiredSize from the last measure.
            var arrangeLocation = new Rect(0,
                (DesiredSize.Height / 2) - (element.DesiredSize.Height / 2),
                element.DesiredSize.Width,
                element.DesiredSize.Height);

            element.Arrange(arrangeLocation);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // The base measure runs first, so InternalChildren is current when the tooltip is
            // decided.
            var base_ = base.MeasureOverride(constraint);

            if (InternalChildren.Contains(ValueViewer))
            {
                ToolTip = CreateNumericToolTip();
            }
            else
            {
                ToolTip = null;
            }

            return base_;
        }
    }
}
