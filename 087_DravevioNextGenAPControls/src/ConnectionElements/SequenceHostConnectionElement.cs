/*
 * Sequence-host connection wire drawn 1 thick in the FillBrush of the SequenceStateElement it
 * leaves from, or with a null brush when the output end is any other element. Its points are a
 * fresh copy of Path.PathPoints. GetEndingArrowGeometry builds a small triangular arrowhead whose
 * tip sits on the final path point and points along the last segment, or returns null when no
 * arrow should be drawn.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Models.ConnectionFactory;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.ConnectionElements
{
    public class SequenceHostConnectionElement : BaseConnectionElement
    {
        public SequenceHostConnectionElement(BaseConnectionFactory connectionFactory, BaseElement outputElement, BaseElement inputElement)
            : base(connectionFactory, outputElement, inputElement)
        {
        }

        public SequenceHostConnectionElement()
        {
        }

        internal override Brush GetWireBrush()
        {
            return (OutputElement as SequenceStateElement)?.FillBrush;
        }

        internal override int GetThickness()
        {
            return 1;
        }

        internal override IEnumerable<Point> GetPoints()
        {
            return Path.PathPoints.ToList();
        }

        public override Geometry GetEndingArrowGeometry(Point prevPoint, Point lastPoint)
        {
            // The arrow measures 4 units from base to tip and 5 units across its base.
            var arrowTipHeight = 4d;
            var arrowWidth = 5d;

            // No arrow is drawn when the wire runs leftward into lastPoint and some merged point
            // lies further left on the same row, e.g. prev (200,50), last (100,50), merged
            // (60,50). The next check is the rightward counterpart. Rows are matched by exact Y
            // equality.
            if (Path.MergedPoints.Any(x => x.Y == lastPoint.Y && x.X < lastPoint.X && lastPoint.X < prevPoint.X))
            {
                return null;
            }

            if (Path.MergedPoints.Any(x => x.Y == lastPoint.Y && x.X > lastPoint.X && lastPoint.X > prevPoint.X))
            {
                return null;
            }

            // Horizontal direction is tested before vertical, so a diagonal last segment gets a
            // left or right arrow. Rightward example: last (100,50) translates the figure to
            // (96,47.5), giving corners (96,52.5), tip (100,50) and (96,47.5).
            if (prevPoint.X < lastPoint.X)
            {
                var arrow = new PathGeometry();
                arrow.Transform = new TranslateTransform(lastPoint.X - arrowTipHeight, lastPoint.Y - arrowWidth / 2);
                arrow.Figures.Add(new PathFigure
                {
                    Segments = new PathSegmentCollection { new PolyLineSegment { Points = new PointCollection
                        {
                            new Point( 0, arrowWidth ),
                            new Point( arrowTipHeight, arrowWidth / 2 ),
                            new Point( 0, 0 )
                        }
                    }}
                });
                return arrow;
            }

            // Leftward: the figure is placed at lastPoint.X, so its tip (0, 2.5) lands on
            // lastPoint and its base lies 4 units to the right.
            if (prevPoint.X > lastPoint.X)
            {
                var arrow = new PathGeometry();
                arrow.Transform = new TranslateTransform(lastPoint.X, lastPoint.Y - arrowWidth / 2);
                arrow.Figures.Add(new PathFigure
                {
                    Segments = new PathSegmentCollection { new PolyLineSegment { Points = new PointCollection
                        {
                            new Point( arrowTipHeight, arrowWidth ),
                            new Point( 0, arrowWidth / 2 ),
                            new Point( arrowTipHeight, 0 )
                        }
                    }}
                });
                return arrow;
            }

            // Downward, since WPF's Y axis grows down: an offset of (-2.5, -4) puts the tip (2.5,
            // 4) on lastPoint.
            if (prevPoint.Y < lastPoint.Y)
            {
                var arrow = new PathGeometry();
                arrow.Transform = new TranslateTransform(lastPoint.X - arrowWidth / 2, lastPoint.Y - arrowTipHeight);
                arrow.Figures.Add(new PathFigure
                {
                    Segments = new PathSegmentCollection { new PolyLineSegment { Points = new PointCollection
                    {
                        new Point( arrowWidth, 0 ),
                        new Point( arrowWidth / 2, arrowTipHeight),
                        new Point( 0, 0)
                    }}}
                });
                return arrow;
            }

            // Upward: the tip (2.5, 0) sits on lastPoint and the base lies 4 units below it.
            if (prevPoint.Y > lastPoint.Y)
            {
                var arrow = new PathGeometry();
                arrow.Transform = new TranslateTransform(lastPoint.X - arrowWidth / 2, lastPoint.Y);
                arrow.Figures.Add(new PathFigure
                {
                    Segments = new PathSegmentCollection { new PolyLineSegment { Points = new PointCollection
                    {
                        new Point( arrowWidth, arrowTipHeight),
                        new Point( arrowWidth / 2, 0),
                        new Point( 0, arrowTipHeight)
                    }}}
                });
                return arrow;
            }

            // Reached when neither coordinate differs, such as coinciding points, so there is no
            // direction to point.
            return null;
        }
    }
}
