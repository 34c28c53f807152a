/*
 * Geometry helpers on WPF points: proximity tests against rectangles, circles, axis bands and
 * axis-aligned segments, offsets and distances, cutting a point sequence at marker points, and
 * converting device pixels to device-independent units. Everything is plain arithmetic except the
 * two DPI conversions, which read the device transform of a presentation source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Core.Models
{
    public static class PointExtensions
    {
        public static bool IsInsideRect(this Point point, Rect rect, double epsilonPx = 0)
        {
            // The test box is 1 + 2·epsilon wide and starts epsilon before the point, so point
            // (10,10) with epsilon 2 gives (8,8,5,5); IntersectsWith counts touching edges, so
            // with epsilon 0 a point one unit left of the rect still matches.
            var expandedRect = new Rect(point.X - epsilonPx, point.Y - epsilonPx, 1 + epsilonPx * 2, 1 + epsilonPx * 2);
            return rect.IntersectsWith(expandedRect);
        }

        public static Point Translate(this Point point, double x, double y)
        {
            return new Point(point.X + x, point.Y + y);
        }

        public static Point Translate(this Point point, Point offset)
        {
            return new Point(point.X + offset.X, point.Y + offset.Y);
        }

        public static double DistanceTo(this Point point, Point pointTo)
        {
            return new Vector(point.X - pointTo.X, point.Y - pointTo.Y).Length;
        }

        public static double HorizontalDistanceTo(this Point point, Point pointTo)
        {
            return Math.Abs(point.X - pointTo.X);
        }

        public static double VerticalDistanceTo(this Point point, Point pointTo)
        {
            return Math.Abs(point.Y - pointTo.Y);
        }

        public static bool IsInArea(this Point point, Point areaCenter, double radius)
        {
            // Inclusive Euclidean test: (3,4) against center (0,0) with radius 5 gives distance 5
            // and returns true.
            return Math.Sqrt((areaCenter.X - point.X) * (areaCenter.X - point.X) +
                             (areaCenter.Y - point.Y) * (areaCenter.Y - point.Y)) <= radius;
        }

        public static bool IsInYArea(this Point point, double y, double radius)
        {
            return Math.Abs(point.Y - y) <= radius;
        }

        public static bool IsInXArea(this Point point, double x, double radius)
        {
            return Math.Abs(point.X - x) <= radius;
        }

        public static bool IsPointBetweenPoints(this Point point, Point linePointA, Point linePointB,
            double searchMargin)
        {
            // Only horizontal or vertical segments can match; the point must lie strictly between
            // the endpoints along the segment, so a point level with an endpoint fails, and its
            // offset across the segment must be within searchMargin.
            if (linePointA.X < point.X && point.X < linePointB.X && linePointA.Y == linePointB.Y)
            {
                if (linePointA.VerticalDistanceTo(point) <= searchMargin)
                {
                    return true;
                }
            }

            if (linePointA.X > point.X && point.X > linePointB.X && linePointA.Y == linePointB.Y)
            {
                if (linePointA.VerticalDistanceTo(point) <= searchMargin)
                {
                    return true;
                }
            }

            if (linePointA.Y < point.Y && point.Y < linePointB.Y && linePointA.X == linePointB.X)
            {
                if (linePointA.HorizontalDistanceTo(point) <= searchMargin)
                {
                    return true;
                }
            }

            if (linePointA.Y > point.Y && point.Y > linePointB.Y && linePointA.X == linePointB.X)
            {
                if (linePointA.HorizontalDistanceTo(point) <= searchMargin)
                {
                    return true;
                }
            }

            return false;
        }

        public static List<List<Point>> Split(this IEnumerable<Point> array, IEnumerable<Point> splitPoints)
        {
            var collection = new List<List<Point>>();
            var collection2 = new List<Point>();
            foreach (var p in array)
            {
                // A point within 4 units of any split point closes the current segment and is
                // itself dropped; points A, S, B with S a split point give [[A],[B]], while
                // adjacent split hits or a hit on the first point add empty lists.
                if (splitPoints.Any(point => point.IsInArea(radius: 4, areaCenter: p)))
                {
                    collection.Add(collection2);
                    collection2 = new List<Point>();
                }
                else
                {
                    collection2.Add(p);
                }
            }

            // A trailing empty segment is not added, so input that ends on a split point gets no
            // final empty list.
            if (collection2.Count > 0)
            {
                collection.Add(collection2);
            }

            return collection;
        }

        public static Point ToDpiSavePoint(this Point point, Visual visual)
        {
            var matrix = PresentationSource.FromVisual(visual).CompositionTarget.TransformToDevice;
            // Dividing by the device scale turns device pixels into device-independent units: at
            // 150% scaling M11 is 1.5, so (150,300) becomes (100,200). The visual must already be
            // connected to a presentation source.
            return new Point(point.X / matrix.M11, point.Y / matrix.M22);
        }
        
        public static Point ToDpiSavePoint(this Point point)
        {
            // A borderless 1×1 window is shown only to obtain a presentation source and is closed
            // right after, so this must run on a thread that can create WPF windows.
            Window window = new Window {Width = 1, Height = 1, WindowStyle = WindowStyle.None, Background = null, ShowInTaskbar = false};
            window.Show();
            var matrix = PresentationSource.FromVisual(window).CompositionTarget.TransformToDevice;
            window.Close();
            return new Point(point.X / matrix.M11, point.Y / matrix.M22);
        }
    }
}
