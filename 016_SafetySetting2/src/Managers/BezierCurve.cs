/*
 * Approximates a quadratic Bezier curve from a to c, pulled toward control point b, as an ordered
 * point list built by recursive midpoint subdivision. The constructor and Calculate each rebuild
 * the list from scratch, and Points exposes it.
 */
using System.Collections.Generic;
using System.Windows;

namespace SafetySetting2.Managers
{
    class BezierCurve
    {
        //iteration increases the more smoother the line gets
        private int _iteration;
        private List<Point> _points;
        public BezierCurve(Point leftTop, Point leftBottom, Point rightBottom, int iteration)
        {
            Calculate(leftTop, leftBottom, rightBottom, iteration);
        }

        public List<Point> Points => _points;

        public void Calculate(Point leftTop, Point leftBottom, Point rightBottom, int iteration)
        {
            _iteration = iteration;
            DrawBezierCurve(leftTop, leftBottom, rightBottom);
        }

        private void DrawBezierCurve(Point a, Point b, Point c)
        {
            _points = new List<Point>();

            _points.Add(a);
            // Each depth level doubles the segments, so the list ends with 2^iteration + 1 points:
            // iteration 2 gives 5 points, and 0 or less gives only a and c.
            QuadraticBezierCurve(a, b, c, 0 );

            _points.Add(c);
        }

        private Point MidPoint(Point a, Point b)
        {
            return new Point((a.X + b.X) / 2, (a.Y + b.Y) / 2);
        }

        private void QuadraticBezierCurve(Point a, Point b, Point c, int counter)
        {
            Point d;
            Point e;
            Point f;

            if (counter < _iteration)
            {
                //using midpoint between two points, we are able to map those midpoints into a smooth curve
                d = MidPoint(a, b);
                e = MidPoint(b, c);
                f = MidPoint(d, e);

                counter++;
                // The left half recurses before f is added and the right half after it, so the
                // points come out in curve order from a to c.
                QuadraticBezierCurve(a, d, f, counter);
                _points.Add(f);
                QuadraticBezierCurve(f, e, c, counter);
            }

        }

    }
}
