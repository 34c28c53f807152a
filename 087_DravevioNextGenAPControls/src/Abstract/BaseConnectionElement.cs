using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models.Pathfinding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Models.ConnectionFactory;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.Tools.Common.Messaging;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.ConnectionElements;
using Core.Lib.BaseClass;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Abstract

{
    /// <summary>
    /// Represents any connection between 2 <see cref="BaseElement"/> objects. This class is abstract because in the concrete application there are wires and there are links. Each of those object types will need to override this class and implement specific functionality specific to that type of object.
    /// </summary>
    public abstract class BaseConnectionElement : BaseElement, ISelectable
    {
        #region Fields

        /// <summary>
        /// The connection factory that created this object. Used when deep copying to fetch the same brush/pen objects since we are supposed to cache them when created.
        /// </summary>
        private BaseConnectionFactory _connectionFactory;
        private BaseElement _outputElement;
        private BaseElement _inputElement;
        private Path _path;
        private bool _isDebugPointsDrawn;
        private Dictionary<Point, CrossingStatus> _crossingInfos;

        public static RoutedEvent ConnectionRenderedEvent = EventManager.RegisterRoutedEvent("ConnectionRendered", RoutingStrategy.Direct, typeof(RoutedEventArgs), typeof(BaseConnectionElement));
        #endregion Fields

        #region Properties

        #region Public Properties

        public BaseElement OutputElement
        {
            get { return _outputElement; }
            set { _outputElement = value; }
        }

        public BaseElement InputElement
        {
            get { return _inputElement; }
            set { _inputElement = value; }
        }

        public Path Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public bool IsDebugPointsDrawn
        {
            get { return _isDebugPointsDrawn; }
            set { _isDebugPointsDrawn = value; }
        }

        public Dictionary<Point, CrossingStatus> CrossingInfos
        {
            get { return _crossingInfos; }
            set { _crossingInfos = value; }
        }

        #endregion Public Properties

        #region Internal Properties

        internal BaseConnectionFactory ConnectionFactory
        {
            get
            {
                return _connectionFactory;
            }

            private set
            {
                _connectionFactory = value;
            }
        }

        #endregion Internal Properties

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor with no parameters just calls the base class constructor.
        /// </summary>
        protected BaseConnectionElement()
            : base()
        {
        }

        /// <summary>
        /// Creates a deep copy of this element.
        /// </summary>
        /// <returns></returns>
        public override BaseElement DeepCopy()
        {
            var clonedElement = base.DeepCopy() as BaseConnectionElement;
            if (clonedElement == null)
            {
                return null;
            }

            // The factory is shared, not copied, so the clone reuses the cached brushes, pens and
            // arrow positions.
            clonedElement.ConnectionFactory = this.ConnectionFactory;

            //Path may be null if no route has yet been found.
            if (Path != null)
            {
                // The point lists are copied into a new Path. Point is a value type, so later
                // edits to one path's lists do not affect the other.
                clonedElement.Path = new Path();
                Path.AllPoints.ForEach(x => clonedElement.Path.AllPoints.Add(x));
                Path.PathPoints.ForEach(x => clonedElement.Path.PathPoints.Add(x));
                clonedElement.Path.IsFound = Path.IsFound;
            }

            clonedElement.CrossingInfos = new Dictionary<Point, CrossingStatus>();
            // CrossingInfos is set to a new dictionary by the factory constructor. A clone of an
            // element built without it would fail here.
            foreach (var item in this.CrossingInfos)
            {
                clonedElement.CrossingInfos.Add(item.Key, item.Value);
            }

            return clonedElement;
        }

        /// <summary>
        /// Creates a connection between two BaseElements.
        /// </summary>
        /// <param name="connectionFactory"></param>
        /// <param name="outputElement"></param>
        /// <param name="inputElement"></param>
        protected BaseConnectionElement(BaseConnectionFactory connectionFactory, BaseElement outputElement, BaseElement inputElement)
            : this()
        {
            // Z-index 0 places connections under elements that have a higher z-index in the same
            // panel.
            System.Windows.Controls.Panel.SetZIndex(this, 0);

            //Set the previously-generated connection factory.
            ConnectionFactory = connectionFactory;

            //Set the output and input elements at either end of this connection.
            OutputElement = outputElement;
            InputElement = inputElement;

            this.CrossingInfos = new Dictionary<Point, CrossingStatus>();
            this.Cursor = Cursors.Hand;

            //We are not drawing the debug markers by default
            IsDebugPointsDrawn = false;
        }

        #endregion Constructors

        public virtual Geometry GetEndingArrowGeometry(Point prevPoint, Point lastPoint)
        {
            return null;
        }

        #region Event Raisers
        /// <summary>
        /// Draws the connection along its path, including hops at crossings and arrows. If no path exists yet, the host is asked to route the connections first.
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // OutputElement must be set before rendering; otherwise this line throws. The host is
            // looked up through the output element's parents first. The resolvers are used only
            // when this connection is not yet inside a host.
            var connectionHost = OutputElement.GetParent<BaseConnectionHost>();

            //If the parent cannot be found, resolve the host that fits this connection type.
            if (connectionHost == null)
            {
                if (this is DiagramHostConnectionElement)
                {
                    connectionHost = (BaseConnectionHost)DiagramHostHelper.Resolve().GetHost();
                }
                else if (this is SequenceHostConnectionElement)
                {
                    connectionHost = (BaseConnectionHost)SequenceHostHelper.Resolve().GetHost();
                }
            }

            if (connectionHost == null)
            {
                Logger.Instance.Error("Connection host not found");
                return;
            }

            //If this is a new wire, we don't have a Path yet so the host has to route it first.
            if (Path == null)
            {
                // Routing is done by the host for all its connections at once, which is expected
                // to assign Path on this element. If Path is still null afterwards, nothing is
                // drawn for this frame.
                connectionHost.RefreshConnections(connectionHost.Connections, null, true);
                // The load-finished message is published every time a connection without a route
                // renders. It is not published only on the first load.
                Messager.Instance.Publish(new DiagramLoadFinishedMessage(connectionHost.Channel, connectionHost.DriveNode));

                if (Path == null)
                {
                    Logger.Instance.Error("No route");
                    return;
                }
            }

            var hostConnectionFactory = this.ConnectionFactory as DiagramHostConnectionFactory;

            //If this line has no points defined, show the debug markers of the pathfinder.
            if (IsDebugPointsDrawn && !Path.PathPoints.Any())
            {
                if (hostConnectionFactory != null)
                {
                    hostConnectionFactory.Pathfinder.DrawDebugMarkers(drawingContext);
                }
            }

            Brush wireBrush = GetWireBrush();

            int thickness = GetThickness();

            List<Point> points = this.GetPoints().ToList();
            if (!points.Any())
            {
                return;
            }

            var wirePen = new Pen(wireBrush, thickness);

            //A wider transparent pen makes the connection easier to hit with the mouse.
            var hitTestPen = new Pen(Brushes.Transparent, thickness + 12d);

            Point lastDrawnPoint = points[0];
            PathFigure figure = new PathFigure { StartPoint = lastDrawnPoint, IsClosed = false };
            PathFigure hitTestFigure = new PathFigure { StartPoint = lastDrawnPoint, IsClosed = false };

            //Loop through drawing lines between points.
            for (int count = 1; count < points.Count; count++)
            {
                Point currPoint = points[count];
                // On the last point there is no following point, so nextPoint repeats currPoint.
                // The arrow and hop tests then compare against the current point itself.
                Point nextPoint = count == points.Count - 1 ? points[count] : points[count + 1];

                //Points too close to the last drawn one are skipped.
                if (currPoint.DistanceTo(lastDrawnPoint) < 3d)
                {
                    continue;
                }

                // The hit-test figure always follows the plain route without hops, so the
                // clickable area stays a simple widened polyline even where the visible line arcs.
                hitTestFigure.Segments.Add(new LineSegment(currPoint, true));

                //If this is a crossing, we draw a hop and continue from its end point
                if (CrossingInfos.Keys.Contains(currPoint))
                {
                    CrossingStatus status = this.CrossingInfos[currPoint];
                    // A hop replaces the straight segment to the crossing point. Drawing continues
                    // from the far end of the arc, 3 units past the crossing, instead of from the
                    // crossing point.
                    lastDrawnPoint = this.GetCrossingGeometry(status, currPoint, lastDrawnPoint, nextPoint, figure);
                }
                else
                {
                    figure.Segments.Add(new LineSegment(currPoint, true));

                    //Let's draw any connection arrows here.
                    if (ConnectionFactory.ArrowPositions.Contains(currPoint))
                    {
                        Geometry arrow = GetEndingGeometry(currPoint, lastDrawnPoint, nextPoint);
                        if (arrow != null)
                        {
                            PathGeometry arrowGeometry = new PathGeometry();
                            arrowGeometry.AddGeometry(arrow);
                            drawingContext.DrawGeometry(null, wirePen, arrowGeometry);
                        }
                    }

                    lastDrawnPoint = currPoint;
                }

                //If we are at our final segment we also need to account for arrows
                if (count == points.Count - 1)
                {
                    // The final iteration resets lastDrawnPoint to the raw previous point, not the
                    // end of a hop or the last unskipped point, so the ending arrow is aimed along
                    // the last segment as listed in GetPoints. If the last point was skipped as
                    // too close, the arrow still uses it.
                    lastDrawnPoint = points[count - 1];
                    Geometry endingArrow = this.GetEndingArrowGeometry(lastDrawnPoint, currPoint);
                    if (endingArrow != null)
                    {
                        PathGeometry endingGeometry = new PathGeometry();
                        endingGeometry.AddGeometry(endingArrow);
                        drawingContext.DrawGeometry(wireBrush, wirePen, endingGeometry);
                    }
                }
            }

            // The transparent hit-test geometry is drawn first and the visible wire on top. Both
            // are drawn after any arrows, so the wire is layered over them.
            drawingContext.DrawGeometry(null, hitTestPen, new PathGeometry(new List<PathFigure> { hitTestFigure }));
            drawingContext.DrawGeometry(null, wirePen, new PathGeometry(new List<PathFigure> { figure }));

            if (IsDebugPointsDrawn && hostConnectionFactory != null)
            {
                hostConnectionFactory.Pathfinder.DrawDebugMarkers(drawingContext);
            }
        }

        /// <summary>
        /// Returns a small triangle only when the route runs straight through the point, meaning
        /// the previous and next points line up within 0.2 on the cross axis. Corners and diagonal
        /// approaches get no arrow and return null.
        /// </summary>
        private static Geometry GetEndingGeometry(Point point, Point lastPoint, Point nextPoint)
        {
            if (lastPoint.X < point.X && Math.Abs(lastPoint.Y - nextPoint.Y) < 0.2)
            {
                PathGeometry geometry8 = new PathGeometry();
                // The triangle is drawn in local coordinates and then moved into place. For a
                // point at (100, 50), the translation is (94, 47).
                geometry8.Transform = new TranslateTransform(point.X - 6, point.Y - 3d);
                geometry8.AddGeometry(Geometry.Parse("M 0 0 L 3 -3 L 3 3 Z"));
                return geometry8;
            }
            else if (lastPoint.X > point.X && Math.Abs(lastPoint.Y - nextPoint.Y) < 0.2)
            {
                PathGeometry geometry7 = new PathGeometry();
                geometry7.Transform = new TranslateTransform(point.X, point.Y - 3d);
                geometry7.AddGeometry(Geometry.Parse(@"M 0 0 L -3 -3 L -3 3 Z"));

                return geometry7;
            }
            else if (lastPoint.Y < point.Y && Math.Abs(lastPoint.X - nextPoint.X) < 0.2)
            {
                PathGeometry geometry6 = new PathGeometry();
                geometry6.Transform = new TranslateTransform(point.X - 3d, point.Y - 6);
                geometry6.AddGeometry(Geometry.Parse("M 0 0 L -3 -3 L 3 -3 Z"));
                return geometry6;
            }
            else if (lastPoint.Y > point.Y && Math.Abs(lastPoint.X - nextPoint.X) < 0.2)
            {
                PathGeometry geometry9 = new PathGeometry();
                geometry9.Transform = new TranslateTransform(point.X - 3d, point.Y);
                geometry9.AddGeometry(Geometry.Parse("M 0 0 L -3 3 L 3 3 Z"));
                return geometry9;
            }
            return null;
        }
        #endregion Event Raisers

        /// <summary>
        /// Adds a hop over a crossing wire to the figure and returns the point where the line continues.
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        private Point GetCrossingGeometry(CrossingStatus direction, Point point, Point lastPoint, Point nextPoint, PathFigure figure)
        {
            // A crossing marked Horizontal gets a hop along X, and any other status gets a hop
            // along Y. The status names the other wire's direction, so the hop runs along this
            // one.
            if (direction == CrossingStatus.Horizontal)
            {
                return GetVerticalStatusGeometry(point, figure, nextPoint, lastPoint);
            }
            else
            {
                return DrawHorizontalStatusGeometry(point, figure, nextPoint, lastPoint);
            }
        }

        /// <summary>
        /// Steps to 3 units before the crossing on the Y axis, then arcs with radius 3 to 3 units
        /// past it. The order depends on whether the line is moving down or up. Returns the arc's
        /// end point, where drawing continues.
        /// </summary>
        private Point DrawHorizontalStatusGeometry(Point currentPoint, PathFigure figure, Point nextPoint, Point lastPoint)
        {
            Size size;
            Point point;

            var udpatedPoint = new Point(currentPoint.X, currentPoint.Y - 3);
            point = new Point(currentPoint.X, currentPoint.Y + 3);
            size = new Size(3, 3);

            // Create the rounded corner portion
            if (nextPoint.Y > lastPoint.Y)
            {
                figure.Segments.Add(new LineSegment(udpatedPoint, true));
                figure.Segments.Add(new ArcSegment(point, size, 90, true, SweepDirection.Clockwise, true));
                return point;
            }

            figure.Segments.Add(new LineSegment(point, true));
            figure.Segments.Add(new ArcSegment(udpatedPoint, size, 90, true, SweepDirection.Counterclockwise, true));
            return udpatedPoint;
        }
        /// <summary>
        /// Adds a line to a point 3 pixels beside the given point and an arc over to the other side,
        /// and returns the point where the arc ends.
        /// </summary>
        /// <param name="currentPoint"></param>
        /// <returns></returns>
        private static Point GetVerticalStatusGeometry(Point currentPoint, object figure, Point nextPoint, Point lastPoint)
        {
            Point point;
            Size size;
            PathSegmentCollection segments = ((PathFigure)figure).Segments;

            var updatedPoint = new Point(currentPoint.X - 3, currentPoint.Y);
            point = new Point(currentPoint.X + 3, currentPoint.Y);
            size = new Size(3, 3);

            // Create the rounded corner portion
            if (nextPoint.X > lastPoint.X)
            {
                segments.Add(new LineSegment(updatedPoint, true));
                segments.Add(new ArcSegment(point, size, 90, true, SweepDirection.Clockwise, true));
                return point;
            }

            segments.Add(new LineSegment(point, true));
            segments.Add(new ArcSegment(updatedPoint, size, 90, true, SweepDirection.Counterclockwise, true));
            return updatedPoint;
        }

        #region Abstract methods

        internal abstract Brush GetWireBrush();
        internal abstract int GetThickness();
        internal abstract IEnumerable<Point> GetPoints();
        #endregion Abstract methods

        bool ISelectable.IsSelected { get => IsSelected; set => IsSelected = value; }

        public enum CrossingStatus
        {
            Horizontal = 0,
            Vertical = 1,
        }
    }
}
