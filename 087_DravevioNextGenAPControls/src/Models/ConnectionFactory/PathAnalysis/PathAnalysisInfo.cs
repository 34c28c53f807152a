using Dravevio.NextGenAP.Core.BaseClasses;
using System;
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Models.ConnectionFactory.PathAnalysis
{
    public class PathAnalysisInfo
    {
        public BaseElement Element1 { get; set; }
        public BaseElement Element2 { get; set; }

        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }

        /// <summary>
        /// Weight grows with both the obstacle count and the bounding-box area; for 2 obstacles, dx
        /// 10, dy 5 it is 3*10*5 = 150. The +1 keeps obstacle-free links ranked by area, and a
        /// distance below 1 counts as 1, so a purely horizontal or vertical link does not weigh 0.
        /// </summary>
        public double Weight { get { return (BlocksOnPossibleWayCount + 1) * Math.Max(XDistance, 1) * Math.Max(YDistance, 1); } }

        public double StraightLineLength { get { return new Vector(EndPoint.X - StartPoint.X, EndPoint.Y - StartPoint.Y).Length; } }
        public double XDistance { get { return Math.Abs(EndPoint.X - StartPoint.X); } }
        public double YDistance { get { return Math.Abs(EndPoint.Y - StartPoint.Y); } }

        public int BlocksOnPossibleWayCount { get; set; }

        /// <summary>
        /// Start and end points are not set here; callers assign them before reading any distance
        /// or weight.
        /// </summary>
        public PathAnalysisInfo(BaseElement element1, BaseElement element2)
        {
            Element1 = element1;
            Element2 = element2;
        }
    }
}
