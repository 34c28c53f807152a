using System;
using System.Collections.Generic;
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Models.ConnectionFactory.Utils
{
    class PointComparer : IEqualityComparer<Point>
    {
        double _precision;

        public PointComparer(double precision)
        {
            _precision = precision;
        }

        /// <summary>
        /// Points sharing one coordinate match when the other coordinate differs by about
        /// _precision, within 0.01; exact equality also matches. With precision 5, (0,0) equals
        /// (0,5) but not (0,2).
        /// </summary>
        public bool Equals(Point x, Point y)
        {
            if (x.X == y.X)
            {
                if (Math.Abs(Math.Abs(x.Y - y.Y) - _precision) < 0.01) { return true; }
            }
            if (x.Y == y.Y)
            {
                if (Math.Abs(Math.Abs(x.X - y.X) - _precision) < 0.01) { return true; }
            }
            if (x.Y == y.Y && x.X == y.X) { return true; }
            return false;
        }

        /// <summary>
        /// Matching points may differ on either axis and matches chain across any coordinate,
        /// so every point shares one hash.
        /// </summary>
        public int GetHashCode(Point obj)
        {
            return 0;
        }
    }
}
