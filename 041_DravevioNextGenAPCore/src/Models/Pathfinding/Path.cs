using System.Collections.Generic;
using System.Windows;

namespace Dravevio.NextGenAP.Core.Models.Pathfinding
{
    /// <summary>
    /// The route of a connection: every grid point it passes (AllPoints), the points it is drawn
    /// through (PathPoints) and the points it shares with a sibling of the same source (MergedPoints).
    /// </summary>
    public class Path
    {
        public bool IsFound { get; set; }

        public List<Point> AllPoints { get; set; } = new List<Point>();

        public List<Point> PathPoints { get; set; } = new List<Point>();

        public List<Point> MergedPoints { get; set; } = new List<Point>();
    }
}
