/*
 * A WPF diagram output that draws a state-transition marker: an outer outline with a notch on its
 * left edge, an inner arrow pointing right, and its short name followed by its order number. The
 * static constructor measures one sample BooleanIoElement and one sample of this class a single
 * time, and keeps their default sizes. The figure methods and InitializeElement read those sizes.
 * Setting ParentState copies its Order onto this element. The connection methods use that Order to
 * find the matching state in the parent's SequenceHost, then add or remove the connection between
 * the two and refresh the host.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.Resources;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Core.Lib.Extensions;
using System.Linq;

namespace Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs
{
    public class StateTransitionDiagramOutput : BooleanDiagramOutput
    {
        #region Statics

        private static volatile BooleanIoElement _defaultSizeEntity;
        private static volatile StateTransitionDiagramOutput _defaultSizeElement;
        private static Size DefaultSizeEntity;
        private static Size DefaultShapeSize;

        /// <summary>
        /// InitializeElement reads DefaultSizeEntity, so the entity size is captured before this
        /// class's own sample instance is created.
        /// </summary>
        static StateTransitionDiagramOutput()
        {
            if (_defaultSizeEntity == null)
            {
                _defaultSizeEntity = new BooleanIoElement();
                // An infinite constraint lets the sample report its unconstrained size.
                _defaultSizeEntity.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                _defaultSizeEntity.DetachBehaviors();
                DefaultSizeEntity = _defaultSizeEntity.DefaultSize;
            }

            if (_defaultSizeElement == null)
            {
                _defaultSizeElement = new StateTransitionDiagramOutput();
                _defaultSizeElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                _defaultSizeElement.DetachBehaviors();
                DefaultShapeSize = _defaultSizeElement.DefaultSize;
            }
        }

        #endregion Statics

        #region Properties

        private SequenceStateElement _parentState;

        public SequenceStateElement ParentState
        {
            get { return _parentState; }
            set
            {
                // A null value leaves the current Order unchanged.
                _parentState = value;
                if (_parentState != null)
                {
                    Order = _parentState.Order;
                }
            }
        }

        #endregion Properties

        #region Methods

        #region Override

        protected override void InitializeElement()
        {
            // The size is derived from the measured entity size. For example, an entity of 40x20
            // gives a default size of 60x40.
            _defaultSize = new Size(DefaultSizeEntity.Width * 1.5, DefaultSizeEntity.Height * 2);
        }

        #endregion Override

        #region Static Methods

        /// <summary>
        /// The outline goes around the top, right and bottom edges, then cuts a V-shaped notch into
        /// the left edge. The notch tip sits at one third of the entity width, at mid-height. With
        /// a shape of 60x40 and an entity of 40x20, the notch runs (0,30) → (13.3,20) → (0,10).
        /// Because the PolyLineSegment is stroked, the open figure is still filled when it is drawn
        /// as geometry.
        /// </summary>
        public PathFigure GetFigure()
        {
            var shapeSize = DefaultShapeSize;
            var entitySize = DefaultSizeEntity;
            var points = new List<Point>()
            {
                new Point(0, 0),
                new Point(shapeSize.Width, 0),
                new Point(shapeSize.Width, shapeSize.Height),
                new Point(0, shapeSize.Height),
                new Point(0, shapeSize.Height - 10),
                new Point(entitySize.Width / 3, shapeSize.Height / 2),
                new Point(0, 10),
            };
            var figure = new PathFigure();
            figure.Segments.Add(new PolyLineSegment(points, true));
            figure.IsClosed = false;
            return figure;
        }

        public static PathFigure GetInnerFigure()
        {
            var shapeSize = DefaultShapeSize;
            var entitySize = DefaultSizeEntity;
            // Places the notch ends half a pixel outside the entity's vertical span. A 40-high
            // shape with a 20-high entity gives 9.5.
            var offset = (shapeSize.Height - entitySize.Height) / 2 - 0.5;

            // A band from y=10 to height−10 runs to width/1.7 (35.3 for a width of 60). There it
            // widens to y=5 and height−5, then tapers to a tip at (width, height/2). The return
            // path follows the left notch at the offset heights, e.g. (0,30.5) → (13.3,20) →
            // (0,9.5).
            var points = new List<Point>() {
                new Point(0, 10),
                new Point(shapeSize.Width / 1.7, 10),
                new Point(shapeSize.Width / 1.7, 5),
                new Point(shapeSize.Width, shapeSize.Height / 2),
                new Point(shapeSize.Width / 1.7, shapeSize.Height - 5),
                new Point(shapeSize.Width / 1.7, shapeSize.Height - 10),
                new Point(0, shapeSize.Height - 10),
                new Point(0, shapeSize.Height - offset),
                new Point(entitySize.Width / 3, shapeSize.Height / 2),
                new Point(0, offset),
            };
            var figure = new PathFigure();
            figure.Segments.Add(new PolyLineSegment(points, true));
            figure.IsClosed = false;
            return figure;
        }

        #endregion Static Methods

        public override Brush FillBrush
        {
            get
            {
                // Uses the selection brush while selected and the label text brush otherwise.
                return IsSelected
                    ? FindResource(StyleConstants.EntityRectangleSelectionBrush) as Brush
                    : FindResource(StyleConstants.LabelTextBrush) as Brush;
            }
        }

        public override Brush BorderBrush
        {
            get
            {
                return IsSelected
                    ? FindResource(StyleConstants.LabelBorderBrush) as Brush
                    : FindResource(StyleConstants.LabelTextBrush) as Brush;
            }
        }

        #region Drawing

        /// <summary>
        /// Draws the outer figure filled with the border brush, then the inner arrow filled with
        /// the background brush on top of it. Both are offset by (x, y). The text is drawn only
        /// when ShortName has visible characters and DisplayMode has its default value.
        /// </summary>
        public void Render(DrawingContext drawingContext, double x, double y)
        {
            var textBrush = IsSelected
                ? FindResource(StyleConstants.StateTransitionSelectedTextBrush) as Brush
                : FindResource(StyleConstants.StateTransitionTextBrush) as Brush;
            var borderBrush = IsSelected
                ? FindResource(StyleConstants.StateTransitionSelectedBorderBrush) as Brush
                : FindResource(StyleConstants.LabelTextBrush) as Brush;
            var backgroundBrush = IsSelected
                ? FindResource(StyleConstants.StateTransitionSelectedFillBrush) as Brush
                : FindResource(StyleConstants.StateTransitionFillBrush) as Brush;
            // Order is appended only when positive. ShortName "S" with Order 3 shows "S3", while
            // Order 0 shows just "S".
            var category = Order > 0 ? Order.ToString(System.Globalization.CultureInfo.CurrentUICulture) : string.Empty;

            var figure = GetFigure();
            var innerFigure = GetInnerFigure();

            // Shifts all drawing by (x, y), so the same geometry can be placed anywhere. The Pop
            // at the end of the method undoes this shift.
            drawingContext.PushTransform(new TranslateTransform(x, y));
            drawingContext.DrawGeometry(borderBrush, new Pen(BorderBrush, 0), new PathGeometry(new List<PathFigure>() { figure }));
            drawingContext.DrawGeometry(backgroundBrush, new Pen(BorderBrush, 0), new PathGeometry(new List<PathFigure>() { innerFigure }));

            if (!string.IsNullOrWhiteSpace(ShortName) && this.DisplayMode == default(IoDisplayMode))
            {
                string displayedShortName = ShortName ?? string.Empty;
                const int typefaceFontSizeNew = 11;
                var entity = new FormattedText(($"{displayedShortName}{category}"), System.Globalization.CultureInfo.CurrentCulture,
                                                FlowDirection.LeftToRight, ResourceConstants.DefaultTypeface, typefaceFontSizeNew,
                                                textBrush, this.GetPixelsPerDip());
                entity.Trimming = TextTrimming.CharacterEllipsis;
                // For a default width of 60, the text may be up to 44 wide and starts at x=16, to
                // the right of the notch. Longer text ends with an ellipsis.
                entity.MaxTextWidth = (2 * DefaultSize.Width) / 3 + 4;

                // The text is centred vertically by subtracting half its measured height from the
                // mid-height.
                drawingContext.DrawText(entity, new Point(DefaultSize.Width / 3 - 4, DefaultSize.Height / 2 - entity.Height / 2));
            }

            drawingContext.Pop();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // When the element draws itself, it renders at its own origin.
            Render(drawingContext, 0, 0);
        }

        #endregion Drawing

        /// <summary>
        /// Replaces whatever figure the caller passed in with a fresh outline figure.
        /// </summary>
        public void DrawDiagramOutputElement(ref PathFigure figure)
        {
            figure = GetFigure();
        }

        #region Helpers

        protected override BaseBlockIoElement GetMatchingBlockIoElementInternal()
        {
            return new BooleanIoElement(DisplayName);
        }

        protected override Brush GetLabelBackgroundBrush()
        {
            return FindResource(StyleConstants.UndefinedEntityLabelBackgroundBrush) as Brush;
        }

        protected override Brush GetLabelTextBoxBackgroundBrush()
        {
            return FindResource(StyleConstants.UndefinedEntityLabelTextBoxBackgroundBrush) as Brush;
        }

        protected override Brush GetLabelForegroundBrush()
        {
            return FindResource(StyleConstants.UndefinedEntityLabelTextBrush) as Brush;
        }
        #endregion Helpers

        #endregion Methods

        #region Helpers

        protected override Size MeasureOverride(Size constraint)
        {
            Size desiredSize = base.MeasureOverride(constraint);
            // Clears the tooltip on every measure pass.
            this.ToolTip = null;
            return desiredSize;
        }

        #endregion Helpers

        #region Connections

        /// <summary>
        /// Looks for the first state in the host's items whose Order equals this output's Order,
        /// and connects the given state to it. The method returns without refreshing if no state
        /// matches or if AddConnection returns null.
        /// </summary>
        public void AddStateTransitionConnection(SequenceStateElement sequenceStateElement)
        {
            if (sequenceStateElement == null || sequenceStateElement.SequenceHost == null)
                return;

            var items = sequenceStateElement.SequenceHost.Items;
            var sequenceStates = items.OfType<SequenceStateElement>();
            var other = sequenceStates.FirstOrDefault(b => b.Order == Order);
            if (other == null)
                return;

            if (sequenceStateElement.SequenceHost.AddConnection(sequenceStateElement, other) == null)
                return;

            sequenceStateElement.SequenceHost.RefreshConnections(sequenceStateElement.SequenceHost.Connections, null, false);
            sequenceStateElement.SequenceHost.InvalidateMeasure();
        }

        /// <summary>
        /// Returns true only when a connection was actually removed. Pass updateConnections as
        /// false to skip the refresh and re-measure, so that several removals can be batched.
        /// </summary>
        public bool RemoveStateTransitionConnection(SequenceStateElement sequenceStateElement, bool updateConnections = true)
        {
            if (sequenceStateElement == null || sequenceStateElement.SequenceHost == null)
                return false;

            var items = sequenceStateElement.SequenceHost.Items;
            var sequenceStates = items.OfType<SequenceStateElement>();
            var other = sequenceStates.FirstOrDefault(b => b.Order == Order);
            if (other == null)
                return false;

            var connection = sequenceStateElement.SequenceHost.GetConnection(sequenceStateElement, other) as BaseConnectionElement;
            if (connection == null)
                return false;

            // The connection is kept if any state-transition output in the diagram host still has
            // the target state's Order.
            var isUnused = true;
            foreach (var item in sequenceStateElement.DiagramHost.GetAllDiagramOutputElements())
            {
                var stateTransition = item as StateTransitionDiagramOutput;
                if (stateTransition != null && stateTransition.Order == other.Order)
                {
                    isUnused = false;
                }
            }

            if (!isUnused)
                return false;

            // The connection is removed directly from the sequence host's items.
            items.Remove(connection);

            if (updateConnections)
            {
                sequenceStateElement.SequenceHost.RefreshConnections(sequenceStateElement.SequenceHost.Connections, null, false);
                sequenceStateElement.SequenceHost.InvalidateMeasure();
            }

            return true;
        }

        public override BaseElement DeepCopy()
        {
            var copy = base.DeepCopy() as StateTransitionDiagramOutput;
            if (copy == null)
                return null;

            // Assigning the same parent state also copies its Order onto the copy, through the
            // ParentState setter.
            copy.ParentState = ParentState;
            return copy;
        }
        #endregion Connections
    }
}
