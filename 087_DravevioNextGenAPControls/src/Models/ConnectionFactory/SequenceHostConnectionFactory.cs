/*
 * Routes connection lines between the states of a vertical sequence: CalculateConnections measures
 * any state that has not been laid out, records two Y rows per state, and groups each connection
 * by how far apart its states' Order values are. Lines between consecutive states become straight
 * vertical drops. Longer downward lines run on lanes to the right of the states, and upward lines
 * run on lanes to the left. Each lane is a row of an int grid whose columns stand for states:
 * GetLaneFreeForStates looks for a row whose intermediate columns are free, and
 * CheckLaneAllocation then marks them. After each direction is routed, its connections are merged
 * per shared endpoint element.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models.Pathfinding;

namespace Dravevio.NextGenAP.Controls.Models.ConnectionFactory
{
    public class SequenceHostConnectionFactory : BaseConnectionFactory
    {
        /// <summary>
        /// Horizontal distance from a state's edge to lane 0; each further lane adds 10, so lane 2
        /// sits 50 units out.
        /// </summary>
        public const int InitialGap = 30;
        /// <summary>
        /// Vertical shift from a state's center: downward lines leave below center and enter above
        /// it, and upward lines do the reverse, so an incoming and an outgoing line on the same
        /// edge stay 8 units apart.
        /// </summary>
        public const int YOffSet = 4;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SequenceHostConnectionFactory(BaseConnectionHost host) : base(host)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CalculateConnections(List<BaseConnectionElement> connections, List<SequenceStateElement> states)
        {
            var linesFromTo = new List<StateConnection>();
            var linesFromBottomUp = new List<StateConnection>();
            var linesNextToEachOther = new List<StateConnection>();
            var usedPointsOnY = new List<double>();

            // With no connections the state loop is skipped, since no Y rows are needed. The type
            // check uses only the first connection and refuses the whole set if its input element
            // is not a sequence state.
            if (connections.Any())
            {
                if (!(connections.First().InputElement is SequenceStateElement))
                {
                    return false;
                }

                foreach (SequenceStateElement state in states)
                {
                    // A state that has not been laid out reports zero size; measuring with
                    // unbounded space and arranging at its desired size gives it an ActualHeight
                    // before its rows are computed.
                    if (state.ActualWidth == 0 || state.ActualHeight == 0)
                    {
                        state.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        state.Arrange(new Rect(0, 0, state.DesiredSize.Width, state.DesiredSize.Height));
                    }
                    // Each state adds two rows, in the order of the states list, using the same
                    // arithmetic as the path methods so their IndexOf lookups match exactly; e.g.
                    // Y 100 and height 40 give 116 and 124.
                    usedPointsOnY.Add(state.Y + state.ActualHeight / 2d - YOffSet);
                    usedPointsOnY.Add(state.Y + state.ActualHeight / 2d + YOffSet);
                }
            }

            int XOffsetFromTopDown = 0;
            int XOffsetFromBottomUp = 0;

            foreach (BaseConnectionElement connection in connections)
            {
                int fromState = connection.OutputElement.Order;
                int toState = connection.InputElement.Order;
                var stateConnection = new StateConnection() {State = fromState, TargetState = toState, Connection = connection};

                // The sign of the Order difference picks the group; a connection whose ends have
                // equal Order matches no branch and gets no path here.
                if (toState - fromState == 1)
                {
                    stateConnection.Length = 1;
                    linesNextToEachOther.Add(stateConnection);
                } 
                else if (toState - fromState > 1)
                {
                    stateConnection.Length = toState - fromState;
                    linesFromTo.Add(stateConnection);
                    // The largest target Order becomes the grid's column count, since columns are
                    // indexed by Order minus one.
                    if (toState > XOffsetFromTopDown)
                    {
                        XOffsetFromTopDown = toState;
                    }
                }
                else if (toState - fromState < 0)
                {
                    stateConnection.Length = fromState - toState;
                    linesFromBottomUp.Add(stateConnection);
                    if (fromState > XOffsetFromBottomUp)
                    {
                        XOffsetFromBottomUp = fromState;
                    }
                }
            }

            // Shorter lines are routed first and so take the inner lanes nearest the states; ties
            // go by source Order, ascending for downward lines and descending for upward ones.
            linesFromTo = linesFromTo.OrderBy(con => con.Length).ThenBy(con => con.State).ToList();
            linesFromBottomUp = linesFromBottomUp.OrderBy(con => con.Length).ThenByDescending(con => con.State).ToList();

            // One row per line covers the case where every line needs its own lane.
            var usedLaneFromTo = new int[linesFromTo.Count, XOffsetFromTopDown];
            var usedLaneFromBottomUp = new int[linesFromBottomUp.Count, XOffsetFromBottomUp];

            // Merging runs per direction with fresh dictionaries, so downward and upward lines are
            // never merged with each other, and it runs after that group has been routed.
            CalculateTopDownPaths(linesFromTo, usedLaneFromTo, usedPointsOnY);
            CollectConnectionsForAllInputOutputElements(linesFromTo);
            CalculateBottomUpPaths(linesFromBottomUp, usedLaneFromBottomUp, usedPointsOnY);
            CollectConnectionsForAllInputOutputElements(linesFromBottomUp);
            CreatePathForNextToEachOtherStates(linesNextToEachOther);

            return true;
        }

        /// <summary>
        /// Draws a two-point vertical line from the horizontal center of the output element's
        /// bottom edge, one unit below it, down to the input element's top Y at the same X. No lane
        /// is reserved, so these lines are not checked against either grid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CreatePathForNextToEachOtherStates(IEnumerable<StateConnection> linesNextToEachOther)
        {
            foreach (StateConnection connection in linesNextToEachOther)
            {
                var path = new Path();
                double xp1 = connection.Connection.OutputElement.X + connection.Connection.OutputElement.ActualWidth / 2;
                double yp1 = connection.Connection.OutputElement.Y + connection.Connection.OutputElement.ActualHeight;
                path.AllPoints.Add(new Point(xp1, yp1 + 1));
                path.AllPoints.Add(new Point(xp1, connection.Connection.InputElement.Y));
                path.PathPoints = path.AllPoints;
                path.MergedPoints = path.AllPoints;

                connection.Connection.Path = path;
            }
        }

        /// <summary>
        /// Walks the lines in sorted order. For each line it gathers the connections already
        /// recorded that share its output element and those that share its input element, passes
        /// both to MergeStateConnection, and then records the connection itself, so a line is
        /// merged only with lines that come before it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CollectConnectionsForAllInputOutputElements(IList<StateConnection> lines)
        {
            var totalConnectionsPerOutputElement = new Dictionary<BaseElement, List<BaseConnectionElement>>();
            var totalConnectionsPerInputElement = new Dictionary<BaseElement, List<BaseConnectionElement>>();

            for (int i = 0; i < lines.Count; i++)
            {
                StateConnection connection = lines[i];
                var foundConnection = connection.Connection;
                // Lookup scans the entries with Equals and yields an empty list for an element
                // seen for the first time.
                List<BaseConnectionElement> connsPerOutputElement = totalConnectionsPerOutputElement.Where(x => x.Key.Equals(foundConnection.OutputElement)).SelectMany(x => x.Value).ToList();
                List<BaseConnectionElement> connsPerInputElement = totalConnectionsPerInputElement.Where(x => x.Key.Equals(foundConnection.InputElement)).SelectMany(x => x.Value).ToList();

                MergeStateConnection(foundConnection, connsPerOutputElement, connsPerInputElement);

                if (totalConnectionsPerOutputElement.ContainsKey(connection.Connection.OutputElement) && !totalConnectionsPerOutputElement[connection.Connection.OutputElement].Contains(connection.Connection))
                {
                    totalConnectionsPerOutputElement[connection.Connection.OutputElement].Add(connection.Connection);
                }
                else
                {
                    totalConnectionsPerOutputElement.Add(connection.Connection.OutputElement, new List<BaseConnectionElement>() { connection.Connection });
                }

                if (totalConnectionsPerInputElement.ContainsKey(connection.Connection.InputElement) && !totalConnectionsPerInputElement[connection.Connection.InputElement].Contains(connection.Connection))
                {
                    totalConnectionsPerInputElement[connection.Connection.InputElement].Add(connection.Connection);
                }
                else
                {
                    totalConnectionsPerInputElement.Add(connection.Connection.InputElement, new List<BaseConnectionElement>() { connection.Connection });
                }
            }
        }

        /// <summary>
        /// Takes each downward line in sorted order, finds and reserves a lane, and builds its
        /// path: out from the source's right edge to the lane, down through the rows between the
        /// two states, and back in to the target's right edge. A line with no lane found or
        /// reserved keeps whatever Path it already had.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalculateTopDownPaths(IEnumerable<StateConnection> linesFromTo, int[,] usedLanes, List<double> usedPointsOnY)
        {
            foreach (StateConnection connection in linesFromTo)
            {
                var lane = GetLaneFreeForStates(usedLanes, connection, out var foundFreeLane);

                if (foundFreeLane && CheckLaneAllocation(usedLanes, connection, lane))
                {
                    var path = new Path();

                    double sY = connection.Connection.OutputElement.Y + connection.Connection.OutputElement.ActualHeight / 2;
                    double tY = connection.Connection.InputElement.Y + connection.Connection.InputElement.ActualHeight / 2;

                    double ySourceOffset = sY + YOffSet;
                    double yTargetOffset = tY - YOffSet;

                    double sourceX = connection.Connection.OutputElement.X + connection.Connection.OutputElement.ActualWidth;
                    double targetX = connection.Connection.InputElement.X + connection.Connection.InputElement.ActualWidth;

                    var p = new Point(sourceX, ySourceOffset);
                    path.AllPoints.Add(p);

                    // Adds one point per lane, 10 apart, so the run crosses every inner lane; e.g.
                    // lane 1 with sourceX 100 gives points at 100, 130 and 140.
                    for (int i = 0; i <= lane; i++)
                    {
                        p = new Point(sourceX + InitialGap + i * 10, ySourceOffset);
                        path.AllPoints.Add(p);
                    }

                    int yIndexS = usedPointsOnY.IndexOf(ySourceOffset);
                    int yIndexE = usedPointsOnY.IndexOf(yTargetOffset);

                    // Rows strictly between the source's lower row and the target's upper row
                    // become vertical waypoints on the lane.
                    for (int k = yIndexS + 1; k < yIndexE; k++)
                    {
                        p = new Point(sourceX + InitialGap + lane * 10, usedPointsOnY[k]);
                        path.AllPoints.Add(p);
                    }

                    for (int i = lane; i >= 0; i--)
                    {
                        p = new Point(targetX + InitialGap + i * 10, yTargetOffset);
                        path.AllPoints.Add(p);
                    }

                    // Ends 2 units right of the target's right edge.
                    p = new Point(targetX + 2, yTargetOffset);
                    path.AllPoints.Add(p);
                    connection.Connection.Path = path;
                }
            }
        }

        /// <summary>
        /// Marks the columns of both end states and of every state between them.
        /// GetLaneFreeForStates ignores a line's own ends, so lines that only meet at a shared
        /// state can share a lane, while a line passing over that state cannot. An index outside
        /// the grid, such as from an Order of 0, is caught and logged, and the method returns false
        /// so no path is built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckLaneAllocation(int[,] usedLanes, StateConnection connection, int lane)
        {
            try
            {
                if (connection.State < connection.TargetState)
                {
                    for (int i = connection.State - 1; i <= connection.TargetState - 1; i++)
                    {
                        usedLanes[lane, i] = 1;
                    }
                }
                else
                {
                    for (int i = connection.State - 1; i >= connection.TargetState - 1; i--)
                    {
                        usedLanes[lane, i] = 1;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine($"Path not found between state <{connection.State}> and state <{connection.TargetState}>. ", "ERROR");
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetLaneFreeForStates(int[,] usedLanes, StateConnection connection, out bool foundFreeLane)
        {
            int lane = 0;
            try
            {
                while (true)
                {
                    foundFreeLane = true;
                    if (connection.State < connection.TargetState)
                    {
                        for (int y = connection.State; y < connection.State + connection.Length; y++)
                        {
                            if (usedLanes[lane, y - 1] != 0 && connection.State != y && connection.TargetState != y)
                            {
                                lane++;
                                foundFreeLane = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The upward range runs from the source down to the target inclusive, but
                        // the test excludes both ends, so it checks the same intermediate states
                        // as the downward branch.
                        for (int x = connection.State; x >= connection.State - connection.Length; x--)
                        {
                            if (usedLanes[lane, x - 1] != 0 && connection.State != x && connection.TargetState != x)
                            {
                                lane++;
                                foundFreeLane = false;
                                break;
                            }
                        }
                    }

                    // When every row is taken, the loop stops with foundFreeLane false and lane
                    // equal to the row count; callers then skip the reservation.
                    if (foundFreeLane || lane >= usedLanes.GetLength(0))
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // An index error, e.g. from an Order below 1, yields -1 with no lane found.
                Debug.WriteLine("No Lane found!");
                foundFreeLane = false;
                return -1;
            }

            return lane;
        }

        /// <summary>
        /// Mirrors CalculateTopDownPaths on the left side. Lanes sit left of each element's X, and
        /// the line leaves the source above its center. It walks the recorded rows upward and
        /// enters the target below its center, ending at the target's left edge.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalculateBottomUpPaths(IEnumerable<StateConnection> linesFromBottomUp, int[,] usedLanesFromBottomUp, List<double> usedPointsOnY)
        {
            foreach (StateConnection connection in linesFromBottomUp)
            {
                var lane = GetLaneFreeForStates(usedLanesFromBottomUp, connection, out var foundFreeLane);
                if (foundFreeLane && CheckLaneAllocation(usedLanesFromBottomUp, connection, lane))
                {
                    var path = new Path();

                    double sY = connection.Connection.OutputElement.Y + connection.Connection.OutputElement.ActualHeight / 2;
                    double tY = connection.Connection.InputElement.Y + connection.Connection.InputElement.ActualHeight / 2;

                    double yMoveSourceUp = sY - YOffSet;
                    double yMoveTargetDown = tY + YOffSet;

                    double sourceX = connection.Connection.OutputElement.X;
                    double targetX = connection.Connection.InputElement.X;

                    var p = new Point(sourceX, yMoveSourceUp);
                    path.AllPoints.Add(p);

                    for (int i = 0; i <= lane; i++)
                    {
                        p = new Point(sourceX - InitialGap - i * 10, yMoveSourceUp);
                        path.AllPoints.Add(p);
                    }

                    int yIndexS = usedPointsOnY.IndexOf(yMoveSourceUp);
                    int yIndexE = usedPointsOnY.IndexOf(yMoveTargetDown);

                    // Walks the row list backward, from just before the source's upper row to just
                    // after the target's lower row.
                    for (int k = yIndexS - 1; k > yIndexE; k--)
                    {
                        p = new Point(sourceX - InitialGap - lane * 10, usedPointsOnY[k]);
                        path.AllPoints.Add(p);
                    }

                    for (int i = lane; i >= 0; i--)
                    {
                        p = new Point(targetX - InitialGap - i * 10, yMoveTargetDown);
                        path.AllPoints.Add(p);
                    }

                    p = new Point(targetX, yMoveTargetDown);
                    path.AllPoints.Add(p);
                    connection.Connection.Path = path;
                }
            }
        }

        /// <summary>
        /// After the base pass, connections are grouped by the element they end at, and each group
        /// goes to CopyCrossingPointsToSiblings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CollectCrossingPointsAndArrowPositions()
        {
            base.CollectCrossingPointsAndArrowPositions();

            var groups = _host.Connections.GroupBy(x => x.InputElement);
            foreach (var group in groups)
            {
                CopyCrossingPointsToSiblings(group);
            }
        }

        /// <summary>
        /// Routing record for one connection. State and TargetState hold the Order of its output
        /// and input elements, and Length holds their absolute difference. Length is set before the
        /// record is stored because lists hold copies of this struct.
        /// </summary>
        public struct StateConnection
        {
            public int State;
            public int TargetState;
            public int Length;
            public BaseConnectionElement Connection;
        }
    }
}
