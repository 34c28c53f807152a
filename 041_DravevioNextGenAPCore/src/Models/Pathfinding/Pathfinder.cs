/*
 * Routes a connection on a grid. GetMinimalPath snaps both ends, then runs an A* search ordered by
 * cost so far plus Manhattan distance. When the goal leaves the open set, it rebuilds the route
 * from the predecessor map. The async form runs the same search on the thread pool. Each search
 * replaces the visited points that DrawDebugMarkers paints.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Core.Models.Pathfinding
{
    /// <summary>
    /// Routes connections on a grid of GridStepSize around rectangular obstacles (A* search with
    /// horizontal and vertical steps, a bend costing more than a step). Points given as blocked
    /// (those of other routes) are avoided; the search gives up after maxIteration expansions.
    /// </summary>
    public class Pathfinder
    {
        /// <summary>
        /// A turn costs three extra grid steps. With a step of 10, a straight step costs 10 and a
        /// turning step costs 40, so routes prefer fewer bends.
        /// </summary>
        private const double BendCost = 3;

        private readonly List<Point> _lastVisited = new List<Point>();

        public Pathfinder(double gridStepSize = 10)
        {
            GridStepSize = gridStepSize;
        }

        public double GridStepSize { get; }

        public Task<Path> GetMinimalPathAsync(Point from, Point to, List<Rect> obstacles, List<Point> blockedPoints, int maxIteration, Stopwatch watch)
        {
            return Task.Run(() => GetMinimalPath(from, to, obstacles, blockedPoints, maxIteration));
        }

        public Path GetMinimalPath(Point from, Point to, List<Rect> obstacles, List<Point> blockedPoints, int maxIteration)
        {
            // Snap rounds to the nearest grid multiple, midpoint to even. With a step of 10, (23,
            // 47) becomes (20, 50), and 25 becomes 20.
            var start = Snap(from);
            var goal = Snap(to);
            var blocked = new HashSet<Point>(blockedPoints ?? new List<Point>());
            // Removing the ends from the blocked set lets a route start or finish on a point that
            // another route uses.
            blocked.Remove(start);
            blocked.Remove(goal);

            // The unique counter keeps equal-cost entries distinct and breaks ties by insertion
            // order. It also means the comparison never reaches the Point, which has no ordering.
            var open = new SortedSet<Tuple<double, int, Point>>();
            var cost = new Dictionary<Point, double> { [start] = 0 };
            var cameFrom = new Dictionary<Point, Point>();
            var counter = 0;
            open.Add(Tuple.Create(Heuristic(start, goal), counter++, start));
            _lastVisited.Clear();

            // Old entries stay in the open set, so a point can be taken more than once, and each
            // time counts as an iteration. A maxIteration of zero or less returns not found.
            for (var iteration = 0; open.Count > 0 && iteration < maxIteration; iteration++)
            {
                var current = open.Min.Item3;
                open.Remove(open.Min);
                _lastVisited.Add(current);

                if (current == goal)
                {
                    var points = new List<Point> { current };
                    while (cameFrom.TryGetValue(current, out current))
                    {
                        points.Insert(0, current);
                    }

                    // The exact from and to replace the snapped ends. When both ends snap to one
                    // point, the single entry ends up as to.
                    points[0] = from;
                    points[points.Count - 1] = to;
                    // PathPoints is a separate copy of the list, and MergedPoints stays empty.
                    return new Path { IsFound = true, AllPoints = points, PathPoints = points.ToList() };
                }

                foreach (var next in Neighbours(current))
                {
                    // The goal is exempt from the obstacle test, so a route can end inside its
                    // target's rectangle.
                    if (blocked.Contains(next) || (next != goal && obstacles.Any(o => o.Contains(next))))
                    {
                        continue;
                    }

                    var step = cost[current] + GridStepSize;
                    if (cameFrom.TryGetValue(current, out var previous) && IsBend(previous, current, next))
                    {
                        step += BendCost * GridStepSize;
                    }

                    // On equal cost, the route found first is kept.
                    if (cost.TryGetValue(next, out var known) && known <= step)
                    {
                        continue;
                    }

                    cost[next] = step;
                    cameFrom[next] = current;
                    open.Add(Tuple.Create(step + Heuristic(next, goal), counter++, next));
                }
            }

            return new Path { IsFound = false };
        }

        /// <summary>
        /// Marks the grid points the last search visited, for looking at a route while debugging.
        /// </summary>
        public void DrawDebugMarkers(DrawingContext drawingContext)
        {
            foreach (var point in _lastVisited.ToList())
            {
                drawingContext.DrawEllipse(Brushes.Red, null, point, 1, 1);
            }
        }

        private Point Snap(Point point)
        {
            return new Point(Math.Round(point.X / GridStepSize) * GridStepSize, Math.Round(point.Y / GridStepSize) * GridStepSize);
        }

        private double Heuristic(Point a, Point b)
        {
            return Math.Abs(a.X - b.X) + Math.Abs(a.Y - b.Y);
        }

        private IEnumerable<Point> Neighbours(Point p)
        {
            yield return new Point(p.X + GridStepSize, p.Y);
            yield return new Point(p.X - GridStepSize, p.Y);
            yield return new Point(p.X, p.Y + GridStepSize);
            yield return new Point(p.X, p.Y - GridStepSize);
        }

        private static bool IsBend(Point a, Point b, Point c)
        {
            return (a.X == b.X) != (b.X == c.X);
        }
    }
}
