/*
 * Computes routed paths for diagram connections and decides where arrow markers may sit along
 * them. CalculateConnectionsWithSiblings orders the connections leaving each affected source
 * element by path-analysis weight, then passes them to CalculateConnections. CalculateConnections
 * routes one connection at a time through the Pathfinder, avoiding host obstacles and the
 * crossPoints list. That list persists between calls unless the initialize flag resets it, and it
 * grows with each routed path. Connections whose routing fails are kept in FailedConnections and
 * retried on later calls. IsValidForArrow is called point by point along a finished path, carrying
 * corner state through its ref parameters.
 */
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Models.ConnectionFactory.PathAnalysis;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Core.Models.Pathfinding;
using Core.Lib.BaseClass;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Models.ConnectionFactory
{
    /// <summary>
    /// Diagrammhosst connection factory.
    /// </summary>
    public class DiagramHostConnectionFactory : BaseConnectionFactory
    {
        /// <summary>
        /// Gets or sets the pathfinder.
        /// </summary>
        /// <value>The pathfinder.</value>
        public Pathfinder Pathfinder { get; private set; }

        /// <summary>
        /// Casts the base host on every access, so any use throws InvalidCastException if the
        /// factory was built with a host that is not a DiagramHost.
        /// </summary>
        private DiagramHost Host => (DiagramHost)_host;

        public DiagramHostConnectionFactory(BaseConnectionHost host) : base(host)
        {
            Pathfinder = new Pathfinder();
            // Starts empty; CalculateConnections later replaces it with the result of
            // GetCrossPoints after each routed connection.
            crossPoints = new List<System.Windows.Point>();
        }

        /// <summary>
        /// The cross points.
        /// </summary>
        private List<System.Windows.Point> crossPoints;

        /// <summary>
        /// Calculates the connections with siblings.
        /// </summary>
        /// <param name="outOfDateConnections">The <paramref name="outOfDateConnections"/> to calculate the path for.</param>
        /// <param name="existingConnections">The <paramref name="existingConnections"/>.</param>
        /// <param name="watch">The watch.</param>
        /// <param name="initialize">If true the cross points will be initialized, else the last calculated cross points will be used.</param>
        /// <param name="firstCall">Is this the first call.</param>
        /// <returns>List of the <paramref name="outOfDateConnections"/> with their paths.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BaseConnectionElement> CalculateConnectionsWithSiblings(List<BaseConnectionElement> outOfDateConnections, List<BaseConnectionElement> existingConnections, Stopwatch watch, bool initialize, bool firstCall)
        {
            // With nothing to route, the existing connections are returned unchanged and no path
            // analysis runs.
            if (!outOfDateConnections.Any())
            {
                return existingConnections;
            }

            // Distinct keeps a source element with several outdated connections from being
            // analysed more than once.
            var elements = outOfDateConnections.Select(x => x.OutputElement).Distinct();
            var connectedConnections = new List<PathAnalysisInfo>();
            foreach (var element in elements)
            {
                var allConnections = Host.Connections;
                var connectedElements = Host.GetConnections(allConnections, element).Select(x => x.InputElement).ToList();
                // For each source element, the analyzer receives every input element that element
                // currently connects to, not only the outdated ones.
                connectedConnections.AddRange(PathAnalyzer.AnalyzeConnections(Host, element, connectedElements));
            }

            // Groups are ordered by the summed weight of their items, ascending, and then
            // flattened. For example, a group for element A with weights 3 and 4 (sum 7) comes
            // after a group for B with a single weight of 2.
            var x1 = connectedConnections.GroupBy(x => x.Element1)
                .OrderBy(g => g.Sum(x => x.Weight))
                .SelectMany(x => x);

            var allConnectionsInOrder = new List<BaseConnectionElement>();
            foreach (var x in x1)
            {
                var connection = Host.GetConnection(x.Element1, x.Element2);

                if (connection == null)
                {
                    // A pair from the analysis with no matching host connection is logged and
                    // dropped from the ordered list rather than stopping the calculation.
                    Logger.Instance.Error(p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(1616));
                    continue;
                }

                allConnectionsInOrder.Add(connection);
            }

            // Only the connections found through the analysis are routed here. An outdated
            // connection reaches CalculateConnections only if the analysis yields its element
            // pair.
            return this.CalculateConnections(allConnectionsInOrder, existingConnections, watch, initialize, firstCall);
        }

        /// <summary>
        /// Calculates the connections.
        /// </summary>
        /// <param name="outOfDateConnections">The <paramref name="outOfDateConnections"/> to calculate the path for.</param>
        /// <param name="existingConnections">The <paramref name="existingConnections"/>.</param>
        /// <param name="watch">The watch.</param>
        /// <param name="initialize">If true the cross points will be initialized, else the last calculated cross points will be used.</param>
        /// <param name="firstCall">Is this the first call.</param>
        /// <returns>List of the <paramref name="outOfDateConnections"/> with their paths.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BaseConnectionElement> CalculateConnections(List<BaseConnectionElement> outOfDateConnections, List<BaseConnectionElement> existingConnections, Stopwatch watch, bool initialize, bool firstCall)
        {
            if (!outOfDateConnections.Any())
            {
                return existingConnections;
            }

            // When initialize is false, cross points from earlier calls stay in effect. This is
            // how the recursive retry keeps previously routed paths in view.
            if (initialize)
            {
                this.crossPoints = new List<System.Windows.Point>();
            }

            var updatedConnections = new List<BaseConnectionElement>();
            // Existing connections count as already routed. The Contains check below skips any
            // outdated connection that is also in this list, and a connection listed twice is
            // routed only once.
            updatedConnections.AddRange(existingConnections);

            if (FailedConnections.Any())
            {
                foreach (var f in this.FailedConnections)
                {
                    // Previously failed connections are appended to the caller's list itself, so
                    // the caller sees the list grow. They are routed again after the connections
                    // passed in.
                    if (!outOfDateConnections.Contains(f))
                    {
                        outOfDateConnections.Add(f);
                    }
                }
            }

            var elementObstacles = Host.GetObstacles().ToList();
            var inputObstacles = Host.GetInputObstacles();
            var outputObstacles = Host.GetOutputObstacles();

            foreach (var connection in outOfDateConnections)
            {
                if (updatedConnections.Contains(connection))
                {
                    continue;
                }
                // An element that has never been measured reports a zero desired size. Measuring
                // it with unlimited space gives it a size before its pivot point is read.
                if (connection.OutputElement.DesiredSize.Width == 0 && connection.OutputElement.DesiredSize.Height == 0)
                {
                    connection.OutputElement.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
                }
                if (connection.InputElement.DesiredSize.Width == 0 && connection.InputElement.DesiredSize.Height == 0)
                {
                    connection.InputElement.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
                }

                var fromPoint = connection.OutputElement.GetPivotPoint();
                var toPoint = connection.InputElement.GetPivotPoint();

                // Each element's input and output obstacle rectangles block the path, except those
                // of this connection's own input and output elements. Those are left out so the
                // path can reach its endpoints.
                var inputElementObstacles = inputObstacles.Where(rect => rect.Key != connection.InputElement).Select(rect => rect.Value).ToList();
                var outputElementObstacles = outputObstacles.Where(rect => rect.Key != connection.OutputElement).Select(rect => rect.Value).ToList();

                var obstacles = new List<System.Windows.Rect>();
                obstacles.AddRange(elementObstacles);
                obstacles.AddRange(inputElementObstacles);
                obstacles.AddRange(outputElementObstacles);

                var connectionsToCalculateForSameSource = new List<BaseConnectionElement>();
                var connectionsToUpdateForSameSource = new List<BaseConnectionElement>();

                foreach (var c in updatedConnections)
                {
                    // Despite the names, the first list holds already-routed connections from the
                    // same source element, and the second holds those from other sources.
                    if (c.OutputElement.Equals(connection.OutputElement))
                    {
                        connectionsToUpdateForSameSource.Add(c);
                    }
                    else
                    {
                        connectionsToCalculateForSameSource.Add(c);
                    }
                }

                foreach (var connectionToCalculateForSameSource in connectionsToUpdateForSameSource)
                {
                    if (connectionToCalculateForSameSource.Path == null)
                    {
                        continue;
                    }

                    foreach (var p in connectionToCalculateForSameSource.Path.AllPoints)
                    {
                        // Points on same-source paths are removed from the cross points, so
                        // siblings from one source are not kept apart from each other.
                        this.crossPoints.Remove(p);
                    }
                }

                // Cross points come from paths of other sources. The merged list is handed to the
                // pathfinder and, unless the retry branch is taken, becomes the new crossPoints.
                var points = GetCrossPoints(connectionsToCalculateForSameSource, this.crossPoints);
                // For a grid step of 10, a two-step distance is 20. The limit scales with obstacle
                // heights, as GetMaxIterationFor shows.
                var maxIteration = GetMaxIterationFor(fromPoint, toPoint, obstacles);
                var pathTask = this.Pathfinder.GetMinimalPathAsync(fromPoint, toPoint, obstacles, points, maxIteration, watch);

                // Blocks the calling thread until the pathfinder finishes. If the task faults,
                // Wait throws an AggregateException.
                pathTask.Wait();
                var path = pathTask.Result;

                // On the first call, a failed path triggers a retry through sibling ordering with
                // initialize and firstCall set to false. That nested call cannot recurse again,
                // and its result replaces updatedConnections.
                if (!path.IsFound & firstCall)
                {
                    // recalc connections
                    updatedConnections = this.CalculateConnectionsWithSiblings(new List<BaseConnectionElement>() { connection }, updatedConnections, watch, false, false);
                }
                else
                {
                    this.crossPoints = points;

                    // A final failure leaves the connection with an empty path. It marks the
                    // host's last calculation as failed and records the connection once in
                    // FailedConnections. A later success removes it again.
                    if (!path.IsFound)
                    {
                        path.AllPoints.Clear();
                        path.PathPoints.Clear();
                        Host.LastCalculationFailed = true;
                        if (!this.FailedConnections.Contains(connection))
                        {
                            this.FailedConnections.Add(connection);
                        }
                    }
                    else
                    {
                        this.FailedConnections.Remove(connection);
                    }

                    connection.Path = path;
                    updatedConnections.Add(connection);
                }
            }

            return updatedConnections;
        }

        /// <summary>
        /// Gets the mamximum number of iteration.
        /// </summary>
        /// <param name="fromPoint">The <paramref name="fromPoint"/>.</param>
        /// <param name="toPoint">The <paramref name="toPoint"/>.</param>
        /// <param name="elementObstacles">The <paramref name="elementObstacles"/>.</param>
        /// <returns>The maximu number of iteration.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetMaxIterationFor(Point fromPoint, Point toPoint, IEnumerable<Rect> elementObstacles)
        {
            double scale = 1;

            // Builds the bounding box of the two endpoints, whatever their order.
            var completeRect = new Rect(fromPoint.X < toPoint.X ? fromPoint.X : toPoint.X, fromPoint.Y < toPoint.Y ? fromPoint.Y : toPoint.Y, Math.Abs(fromPoint.X - toPoint.X), Math.Abs(fromPoint.Y - toPoint.Y));

            foreach (var obs in elementObstacles)
            {
                if (!obs.IntersectsWith(completeRect))
                {
                    continue;
                }

                // Scale grows only with tall obstacles that overlap the endpoint box. Math.Round
                // rounds halves to even, so a height of 500 gives Round(2.5) = 2 and a limit of 8.
                // A height of 700 gives Round(3.5) = 4 and a limit of 16.
                var obsScale = Math.Round(obs.Height / 200);
                scale = obsScale > scale ? obsScale : scale;
            }

            // The scale never drops below 1, so the result is at least 4 even with no overlapping
            // obstacles.
            return (int)(4 * scale);
        }

        /// <summary>
        /// Gets the cross points.
        /// </summary>
        /// <param name="waitingOutputConnections">The <paramref name="waitingOutputConnections"/>.</param>
        /// <param name="pointToWait">The <paramref name="pointToWait"/>.</param>
        /// <returns>List of cross points.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<System.Windows.Point> GetCrossPoints(IEnumerable<BaseConnectionElement> waitingOutputConnections, IEnumerable<System.Windows.Point> pointToWait)
        {
            // Candidate points seen on a path from one source wait here, keyed by point, until a
            // path from another source passes the same point.
            var waitingCrossPoints = new Dictionary<System.Windows.Point, BaseConnectionElement>();
            var points = new List<System.Windows.Point>();
            // All incoming points are returned unchanged. The method only adds points to them.
            points.AddRange(pointToWait);

            foreach (var existingConnection in waitingOutputConnections)
            {
                if (existingConnection.Path == null)
                {
                    continue;
                }

                for (int i = 0; i < existingConnection.Path.AllPoints.Count; i++)
                {
                    var existingConnectionPoint = existingConnection.Path.AllPoints[i];

                    // A point already in the result is ignored. This also skips points that were
                    // promoted from waiting earlier.
                    if (points.Contains(existingConnectionPoint))
                    {
                        continue;
                    }

                    if (!waitingCrossPoints.ContainsKey(existingConnectionPoint))
                    {
                        // A path with a single point takes this branch for index 0, so the i + 1
                        // lookup in the next branch is never reached for it.
                        if (i == existingConnection.Path.AllPoints.Count - 1) // keep out end point because that point is not cross a other cross source element
                        {
                            points.Add(existingConnectionPoint);
                        }
                        else if (i == 0) // keep out start point because that point is not cross a other cross
                        {
                            var nextExistingConnectionPoint = existingConnection.Path.AllPoints[i + 1];
                            // A start point whose first segment is vertical (same X as the next
                            // point) is added at once. Any other start point waits for a second
                            // source.
                            if (existingConnectionPoint.X == nextExistingConnectionPoint.X)
                            {
                                points.Add(existingConnectionPoint);
                            }
                            else
                            {
                                waitingCrossPoints.Add(existingConnectionPoint, existingConnection);
                            }
                        }
                        else
                        {
                            var prevExistingPoint = existingConnection.Path.AllPoints[i - 1];
                            var nextExistingPoint = existingConnection.Path.AllPoints[i + 1];

                            var v1 = new Vector(existingConnectionPoint.X - prevExistingPoint.X, existingConnectionPoint.Y - prevExistingPoint.Y);
                            var v2 = new Vector(nextExistingPoint.X - existingConnectionPoint.X, nextExistingPoint.Y - existingConnectionPoint.Y);

                            // AngleBetween returns degrees, so this test accepts turns of plus or
                            // minus 90 degrees within 0.01. Corner points go straight into the
                            // result.
                            if (Math.Abs(Math.Abs(Vector.AngleBetween(v1, v2)) - 90) < 0.01) // vector with 90 degree difference -> there should be no elbow point
                            {
                                points.Add(existingConnectionPoint);
                            }
                            else
                            {
                                // The flag starts true and is cleared only when the previous point
                                // of this same path is itself waiting.
                                var hasConnectionPointAlreadyBeenAdded = true;
                                foreach (var waitingCrossPoint in waitingCrossPoints)
                                {
                                    if (waitingCrossPoint.Key == prevExistingPoint && waitingCrossPoint.Value == existingConnection)
                                    {
                                        hasConnectionPointAlreadyBeenAdded = false;
                                    }
                                }

                                // The && terms bind before the || term. A point waits either when
                                // the flag holds, it continues a vertical segment and its Y is
                                // even, or when it continues a horizontal segment and its X is
                                // even. For example, (40, 10) after (40, 0) with the flag set
                                // waits, while (41, 0) after (30, 0) is added at once.
                                if (hasConnectionPointAlreadyBeenAdded && existingConnectionPoint.X == prevExistingPoint.X && existingConnectionPoint.Y % 2 == 0 ||
                                    existingConnectionPoint.Y == prevExistingPoint.Y && existingConnectionPoint.X % 2 == 0)
                                {
                                    // The ContainsKey check above guarantees that this Add never
                                    // finds the key already present.
                                    waitingCrossPoints.Add(existingConnectionPoint, existingConnection);
                                }
                                else
                                {
                                    points.Add(existingConnectionPoint);
                                }
                            }
                        }
                    }
                    else if (!existingConnection.OutputElement.Equals(waitingCrossPoints[existingConnectionPoint].OutputElement))
                    {
                        points.Add(existingConnectionPoint);
                        waitingCrossPoints.Remove(existingConnectionPoint);
                    }
                }
            }

            // Points still waiting at the end are dropped, because they were seen on one source's
            // paths only.
            return points;
        }

        /// <summary>
        /// Determines whether the <paramref name="point"/> is valid.
        /// </summary>
        /// <param name="point">The <paramref name="point"/>.</param>
        /// <param name="prevPoint">The <paramref name="prevPoint"/>.</param>
        /// <param name="nextPoint">The <paramref name="nextPoint"/>.</param>
        /// <param name="firstPoint">The <paramref name="firstPoint"/>.</param>
        /// <param name="lastPoint">The <paramref name="lastPoint"/>.</param>
        /// <param name="prevCornerPoint">The <paramref name="prevCornerPoint"/>.</param>
        /// <param name="prevArrowPoint">The <paramref name="prevArrowPoint"/>.</param>
        /// <param name="prevCornerPointUpdated">If the <paramref name="prevCornerPoint"/> is updated.</param>
        /// <returns>True if the <paramref name="point"/> is valid, else false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsValidForArrow(Point point, Point prevPoint, Point nextPoint, Point firstPoint, Point lastPoint, ref Point prevCornerPoint, ref bool prevCornerPointUpdated, Point prevArrowPoint)
        {
            // Arrow spacing is measured in grid steps: two steps around the ends, corners and
            // crossing points.
            var maxDist = this.Pathfinder.GridStepSize * 2;

            // Endpoints, and points equal to either neighbour, never carry an arrow.
            if (point.Equals(firstPoint) || point.Equals(lastPoint) || point.Equals(prevPoint) || point.Equals(nextPoint))
            {
                return false;
            }

            if (point.DistanceTo(firstPoint) <= maxDist || point.DistanceTo(lastPoint) <= maxDist)
            {
                return false;
            }

            var v1 = new Vector(point.X - prevPoint.X, point.Y - prevPoint.Y);
            var v2 = new Vector(nextPoint.X - point.X, nextPoint.Y - point.Y);

            // A corner is rejected, but it is recorded through the ref parameters. The caller must
            // pass the same variables for successive points so that later calls can measure from
            // it.
            if (Math.Abs(Math.Abs(Vector.AngleBetween(v1, v2)) - 90) < 0.01) // vector with 90 degree difference -> the point is a corner
            {
                prevCornerPoint = point;
                prevCornerPointUpdated = true;
                return false;
            }

            foreach (var crossPoint in this.CrossingPoints)
            {
                // Rejects the point if it or its next point lies within two grid steps of any
                // crossing point the base class holds.
                if (point.DistanceTo(crossPoint) <= maxDist || nextPoint.DistanceTo(crossPoint) <= maxDist)
                {
                    return false;
                }
            }

            var dist = point.DistanceTo(prevCornerPoint);
            if (dist <= maxDist)
            {
                return false;
            }

            var dist2 = point.DistanceTo(prevArrowPoint);

            // The first valid point within 120 units after a newly recorded corner is accepted.
            // The flag is then cleared, so only one such arrow follows each corner.
            if (dist < 120 && prevCornerPointUpdated)
            {
                prevCornerPointUpdated = false;
                return true;
            }

            // Closer than 120 units to the previous arrow is rejected. The test is skipped while
            // prevArrowPoint still equals the path's first point.
            if (dist2 < 120 && !prevArrowPoint.Equals(firstPoint))
            {
                return false;
            }

            prevCornerPointUpdated = false;
            return true;
        }
    }
}
