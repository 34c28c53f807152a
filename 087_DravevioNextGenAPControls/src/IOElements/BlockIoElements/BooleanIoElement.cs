/*
 * A boolean input or output on a block diagram, drawn as an arrow-shaped box whose value is edited
 * through a checkbox bound to Value. Under some placeholder conditions a ValueInverter is created
 * lazily and drawn to the left of the element. MeasureOverride adds it as a child and widens the
 * result. ArrangeOverride, GetPivotPoint and ArrangeViewer then read its DesiredSize, so they
 * depend on measure having run first. Rendering, the outline figure and the input placeholder
 * geometry all derive from the default size.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders;
using Dravevio.NextGenAP.Controls.Resources;
using Dravevio.NextGenAP.Core.BaseClasses;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using BlockIoPlaceholderType = Dravevio.NextGenAP.Controls.Abstract.BlockIoPlaceholderType;

namespace Dravevio.NextGenAP.Controls.IOElements.BlockIoElements
{
    public partial class BooleanIoElement : BaseBlockIoElement<bool>
    {
        /// <summary>
        /// Stays null until the getter creates an inverter or DeepCopy assigns one.
        /// </summary>
        private ValueInverter _valueInverter;

        public ValueInverter ValueInverter
        {
            get
            {
                // The inverter exists only once a placeholder is set and one of two cases holds:
                // the placeholder is exactly BooleanOutputPlaceholder (subclasses fail the GetType
                // check) with Input type, or it is an Output with no parent block. While neither
                // holds, the getter returns null and re-checks on every access.
                if (_valueInverter == null && Placeholder != null)
                {
                    if ((Placeholder.GetType() == typeof(BooleanOutputPlaceholder)
                        && Placeholder.Type == BlockIoPlaceholderType.Input)
                        || (Placeholder.Type == BlockIoPlaceholderType.Output
                        && Placeholder.ParentBlock == null))
                    {
                        _valueInverter = new ValueInverter();
                        // Ties the inverter's selection state to this element's IsSelected, so
                        // both highlight together.
                        _valueInverter.SetBinding(IsSelectedProperty, new Binding(nameof(IsSelected)) { Source = this });
                    }
                }
                return _valueInverter;
            }
            protected set => _valueInverter = value;
        }
        /// <summary>
        /// Each element owns its own checkbox, which GetValueViewer hands to the base class.
        /// </summary>
        internal readonly BooleanValueCheckBoxControl ValueCheckBox = new BooleanValueCheckBoxControl();
        /// <summary>
        /// A shared instance created during static initialization; GetFigure reads only its
        /// DefaultSize, so the static figure has no per-element size.
        /// </summary>
        private static BooleanIoElement Test = new BooleanIoElement();
        static BooleanIoElement()
        {
        }

        public BooleanIoElement()
        {
            // This binds the checkbox's IsChecked to the element's Value.
            Binding binding = new Binding(nameof(Value)) { Source = this };
            // The tooltip follows the mouse, waits 600 ms, stays up to 360000 ms and also shows on
            // a disabled element. MeasureOverride clears ToolTip on every pass.
            ToolTipService.SetPlacement(this, PlacementMode.Mouse);

            ToolTipService.SetShowDuration(this, 360000);
            ToolTipService.SetInitialShowDelay(this, 600);
            ToolTipService.SetShowOnDisabled(this, true);
            ValueCheckBox.SetBinding(ToggleButton.IsCheckedProperty, binding);
            ValueCheckBox.DataContext = this;
        }

        public BooleanIoElement(string name, string shortName = null) : this()
        {
            DisplayName = name;
            ShortName = shortName;
        }

        public BooleanIoElement(string name, string shortName, IEnumerable<Type> allowedIoGroups)
            : this(name, shortName)
        {
            // Appends to whatever groups the base class already holds.
            AllowedIoGroups.AddRange(allowedIoGroups);
        }

        protected override UIElement GetValueViewer() => ValueCheckBox;

        protected override Size MeasureOverride(Size constraint)
        {
            Size result = base.MeasureOverride(constraint);

            if (ValueInverter != null)
            {
                // Removing before adding keeps a single copy of the inverter in the children, as
                // the last entry, however many measure passes run.
                if (InternalChildren.Contains(ValueInverter))
                {
                    InternalChildren.Remove(ValueInverter);
                }

                InternalChildren.Add(ValueInverter);

                ValueInverter.Measure(constraint);
                // A 3 px gap separates the inverter from the body. For example, a base width of 40
                // and an inverter width of 12 give 55.
                result.Width += ValueInverter.ValueSize.Width + 3;
            }

            ToolTip = null;

            return result;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (ValueInverter != null)
            {
                // The negative x places the inverter outside the element's own left edge. A 12 px
                // wide inverter spans x from -15 to -3.
                ValueInverter.Arrange(new Rect(-ValueInverter.DesiredSize.Width - 3, 0, ValueInverter.DesiredSize.Width, ValueInverter.DesiredSize.Height));
            }

            return base.ArrangeOverride(arrangeBounds);
        }

        protected override void OnRender(DrawingContext drawingContext) => Render(drawingContext, 0, 0);

        public override void DrawInputPlaceholder(PathFigure figure, Point startPoint)
        {
            // Adds segments to the caller's figure rather than starting a new one, so the notch
            // continues an outline the caller is already building.
            GetInputPlaceholderDrawingData(startPoint)
                .PathSegments
                .ToList()
                .ForEach(x => figure.Segments.Add(x));
        }

        /// <summary>
        /// Traces a notch pointing inward, running from startPoint to the middle at one third of
        /// the width, then back to the top. X values ignore startPoint.X. For a 30x20 size and a
        /// start at (0,20), the points are (10,10) and (0,0).
        /// </summary>
        public override PlaceholderDrawingData GetInputPlaceholderDrawingData(Point startPoint)
        {
            var segmentWidth = _defaultSize.Width / 3;
            var segmentHeight = _defaultSize.Height;

            var placeholderDrawingData = new PlaceholderDrawingData
            {
                StartingPoint = startPoint,
                BorderBrush = BorderBrush,

                PathSegments = new PathSegmentCollection
                {
                    new LineSegment(new Point(segmentWidth, startPoint.Y - segmentHeight / 2), true),
                    new LineSegment(new Point(0, startPoint.Y - segmentHeight), true)
                }
            };

            return placeholderDrawingData;
        }

        /// <summary>
        /// Replaces the caller's figure outright with the shared static shape.
        /// </summary>
        public override void DrawBlockIoElement(ref PathFigure figure) => figure = GetFigure();

        public static PathFigure GetFigure()
        {
            var size = Test.DefaultSize;
            // Builds a rectangle with a pointed right end, shifted 10 px wider. For a 30x20 size:
            // (0,0), (30,0), (40,10), (30,20), (0,20).
            var pathGeometry = new List<Point>
            {
                new Point(0, 0),
                new Point(2 * size.Width / 3 + 10, 0),
                new Point(size.Width + 10, size.Height / 2),
                new Point(2 * size.Width / 3 + 10, size.Height),
                new Point(0, size.Height)
            };
            var pathGeometry2 = new PathFigure
            {
                Segments = { new PolyLineSegment(pathGeometry, true) },
                IsClosed = true
            };
            return pathGeometry2;
        }
        /// <summary>
        /// With no short name, one brush is used whatever the selection state. Otherwise the
        /// selection state picks between two brushes.
        /// </summary>
        public override Brush FillBrush =>
            string.IsNullOrEmpty(ShortName)
            ? FindResource(ResourceConstants.NoShortNameBackgroundBrush) as Brush
            : (IsSelected
                ? FindResource(ResourceConstants.BlockIoFillBrushKey) as Brush
                : FindResource(ResourceConstants.BlockIoNotSelectedBrushKey) as Brush);
        /// <summary>
        /// When not selected, the border uses the selected fill brush key.
        /// </summary>
        public override Brush BorderBrush =>
            IsSelected
            ? FindResource(ResourceConstants.BlockIoBorderBrushKey) as Brush
            : FindResource(ResourceConstants.BlockIoFillBrushKey) as Brush
            ;
        public void Render(DrawingContext drawingContext, double x, double y)
        {
            Brush foreground = IsSelected ? FindResource(ResourceConstants.BlockIoLabelForegroundBrushKey) as Brush
                                            : FindResource(ResourceConstants.BlockIoLabelNotSelectedForeground) as Brush;

            // The translation moves every later draw call, and the final Pop undoes it.
            drawingContext.PushTransform(new TranslateTransform(x, y));

            // A selected element gets a 3 px outline instead of 2 px.
            drawingContext.DrawGeometry(
                FillBrush, new Pen(BorderBrush, IsSelected ? 3 : 2),
                new PathGeometry(new List<PathFigure>() { GetFigure() })
            );

            // A whitespace-only short name passes the fill brush check but shows no text here.
            if (!string.IsNullOrWhiteSpace(ShortName) && DisplayMode == IoDisplayMode.ShortName)
            {
                var formattedText = new FormattedText(
                    ShortName, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    ResourceConstants.DefaultTypeface, 11, foreground, this.GetPixelsPerDip()
                )
                {
                    Trimming = TextTrimming.CharacterEllipsis,
                    MaxTextWidth = DefaultSize.Width - 2
                };
                // Text starts 1 px from the left and is centred vertically. Together with
                // MaxTextWidth of width minus 2, a long name is cut with an ellipsis inside the
                // box.
                var point = new Point(1, DefaultSize.Height / 2 - formattedText.Height / 2);

                drawingContext.DrawText(formattedText, point);
            }

            drawingContext.Pop();
        }

        protected override Brush GetLabelBackgroundBrush() => FindResource(ResourceConstants.BlockIoLabelBackgroundBrushKey) as Brush;
        protected override Brush GetLabelTextBoxBackgroundBrush() => FindResource(ResourceConstants.BlockIoLabelTextBoxBackgroundBrushKey) as Brush;
        protected override Brush GetLabelForegroundBrush() => FindResource(ResourceConstants.BlockIoLabelForegroundBrushKey) as Brush;

        public override void ConvertsToStandAloneInput()
        {
            // The placeholder is always replaced. An existing diagram output placeholder is
            // reused, and only a missing one is created. Either way it is linked back to this
            // element.
            Placeholder = new BooleanOutputPlaceholder();

            if (DiagramOutputPlaceholder == null)
            {
                DiagramOutputPlaceholder = new BooleanDiagramOutputPlaceholder();
            }
            DiagramOutputPlaceholder.ParentIoElement = this;
        }

        public override Point GetPivotPoint()
        {
            Point point = base.GetPivotPoint();
            if(ValueInverter == null)
            {
                return point;
            }
            else
            {
                // Moves the pivot left by the inverter width plus the 3 px gap, matching where
                // ArrangeOverride places it.
                return new Point(point.X - ValueInverter.DesiredSize.Width - 3, point.Y);
            }
        }

        public override BaseElement DeepCopy()
        {
            // If the base copy is not a BooleanIoElement, null is returned.
            var copy = base.DeepCopy() as BooleanIoElement;
            if (ValueInverter != null && copy != null)
            {
                // Assigning through the setter keeps the copied inverter's own state, so the
                // copy's getter does not build a fresh one.
                copy.ValueInverter = this.ValueInverter.DeepCopy() as ValueInverter;
            }

            return copy;
        }

        protected override void SetPrintMode(bool printModeValue)
        {
            base.SetPrintMode(printModeValue);
            if (ValueInverter != null)
            {
                // Print mode is forwarded only to an existing inverter, so the getter may create
                // one here.
                this.ValueInverter.IsPrintMode = printModeValue;
            }
        }

        protected override void ArrangeViewer(UIElement element, Size arrangeBounds)
        {
            if (element == null)
            {
                return;
            }

            // Measuring with unbounded space gives the viewer's natural size.
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            var w = 0.0;
            if (ValueInverter != null)
            {
                w = ValueInverter.DesiredSize.Width + 3;
            }
            // Takes one third of the width without the inverter and its gap, so the checkbox
            // centres on the notch tip.
            var width = (DesiredSize.Width - w) / 3;

            // The checkbox is centred vertically, and horizontally on that third plus 1 px. For a
            // desired size of 55x20, a 12 px inverter and a 10x10 checkbox, width is about 13.33,
            // so the box sits at x ≈ 9.33 and y = 5.
            element.Arrange(new Rect(width - element.DesiredSize.Width / 2 + 1, DesiredSize.Height / 2 - element.DesiredSize.Height / 2, element.DesiredSize.Width, element.DesiredSize.Height));
        }


    }
}
