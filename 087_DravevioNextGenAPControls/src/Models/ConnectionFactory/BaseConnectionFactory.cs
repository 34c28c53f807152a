/*
 * Post-processes the routed point lists of a host's connections: it merges each connection's path
 * with sibling paths so a shared run is stored apart from the connection's own run, finds where
 * connections from different outputs cross, and collects arrow points. MergeConnection and
 * MergeStateConnection both use GetMergedPoints, which fills dictionaries keyed by sibling.
 * CollectCrossingPointsAndArrowPositions clears the shared CrossingPoints and ArrowPositions
 * lists, handles each connection in turn, then pools crossing infos among connections with the
 * same output element. Crossing detection inserts the crossing points into each path's AllPoints,
 * so it changes the paths it reads.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models.Pathfinding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Models.ConnectionFactory
{
    public abstract class BaseConnectionFactory
    {
        #region Properties

        /// <summary>
        /// Every crossing point found in the current pass, across all connections. It also decides
        /// which connection records a point, since a point already listed here is not recorded
        /// again.
        /// </summary>
        public List<Point> CrossingPoints { get; private set; }

        /// <summary>
        /// Points picked for arrows in the current pass. CollectArrowPositions fills it, and only
        /// CollectCrossingPointsAndArrowPositions clears it.
        /// </summary>
        public List<Point> ArrowPositions { get; private set; }


        /// <summary>
        /// Host whose Connections are scanned for crossings and arrows and grouped by output
        /// element.
        /// </summary>
        internal BaseConnectionHost _host;

        public List<BaseConnectionElement> FailedConnections { get; private set; }

        #endregion Properties

        #region Constructors

        protected BaseConnectionFactory(BaseConnectionHost host)
        {
            ArrowPositions = new List<Point>();
            CrossingPoints = new List<Point>();
            _host = host;
            FailedConnections = new List<BaseConnectionElement>();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Same as calling MergeConnection, whose own guard also covers a missing Path.
        /// </summary>
        public void MergeLine(BaseConnectionElement connection, List<BaseConnectionElement> siblingConnections)
        {
            if (connection.Path is not {  })
                return;
            MergeConnection(connection, siblingConnections);
        }

        /// <summary>
        /// Order matters here. Crossing points are inserted into each AllPoints before arrows are
        /// read from PathPoints, and crossing infos are pooled among siblings only after every
        /// connection has its own. Both lists are cleared first so repeated calls don't pile up old
        /// points.
        /// </summary>
        public virtual void CollectCrossingPointsAndArrowPositions()
        {
            CrossingPoints.Clear();
            ArrowPositions.Clear();

            //Collect crossings points
            foreach (var connection in _host.Connections)
            {
                CollectCrossingPoints(connection);
                CollectArrowPositions(connection);
            }

            // Connections sharing an output element are never tested against each other for
            // crossings, so their crossing infos are pooled below instead.
            var groupByOutputPort = _host.Connections.GroupBy(x => x.OutputElement);

            foreach (var sibling in groupByOutputPort)
            {
                CopyCrossingPointsToSiblings(sibling);
            }
        }

        /// <summary>
        /// Makes crossing infos two-way at each connection's merged points. For every merged point,
        /// a status held by a sibling is copied to the connection, and one held by the connection
        /// is copied to the sibling, each only when the receiver has no entry for that point yet.
        /// Example: A and B share merged point P and only B has P as Vertical; after A's pass, A
        /// also has P as Vertical.
        /// </summary>
        protected void CopyCrossingPointsToSiblings(IGrouping<BaseElement,BaseConnectionElement> siblings)
        {

            foreach (var connection in siblings)
            {
                // Except drops the connection itself, so it is never compared with itself.
                var siblingConnections = siblings.Except(new List<BaseConnectionElement> { connection }).ToList();

                // This is the connection's own CrossingInfos and not a copy, so adds through it
                // change the connection.
                var allPointsCrossingInfo = connection.CrossingInfos;

                if (connection.Path is {  })
                {
                    foreach (Point mergedPoint in connection.Path.MergedPoints)
                    {
                        foreach (var siblingConnection in siblingConnections)
                        {
                            if (siblingConnection.CrossingInfos.ContainsKey(mergedPoint))
                            {
                                // The key is known to be present, so this pair holds that point's
                                // status.
                                var c = siblingConnection.CrossingInfos.FirstOrDefault(cx => cx.Key == mergedPoint);

                                if (!allPointsCrossingInfo.ContainsKey(mergedPoint))
                                    allPointsCrossingInfo.Add(mergedPoint, c.Value);
                            }

                            if (connection.CrossingInfos.ContainsKey(mergedPoint))
                            {
                                var c = connection.CrossingInfos.FirstOrDefault(cy => cy.Key == mergedPoint);

                                if (!siblingConnection.CrossingInfos.ContainsKey(mergedPoint))
                                    siblingConnection.CrossingInfos.Add(mergedPoint, c.Value);
                            }
                        }
                    }
                }
            }
        }
      


        /// <summary>
        /// Splits a connection's path into a part shared with a sibling and its own part. Without
        /// siblings or a usable overlap, AllPoints and PathPoints both get the deduplicated points.
        /// Example: path (0,0),(0,10),(10,10),(10,20) with sibling (0,0),(0,10),(20,10) gives
        /// MergedPoints (0,0) and PathPoints (0,10),(10,10),(10,20). AllPoints becomes the two
        /// joined.
        /// </summary>
        public void MergeConnection(BaseConnectionElement connection, List<BaseConnectionElement> siblingConnections)
        {
            if (connection.Path is not { } || connection.Path.AllPoints is not { })
                return;

            // An empty point list is left unchanged.
            if (connection.Path.AllPoints.Any() is false)
            {
                return;
            }

            // Distinct keeps the first occurrence of each point in order, and ToList makes a new
            // list, so clearing AllPoints later doesn't touch points. GetMergedPoints relies on
            // distinct points, since it creates each sibling's list with Add on that sibling's
            // first match.
            var points = connection.Path.AllPoints.Distinct().ToList();
            if (siblingConnections is null || siblingConnections.Any() is false)
            {
                connection.Path.AllPoints = points;
                connection.Path.PathPoints = points;
                return;
            }

            var commonPointsToPreviousSiblings = new Dictionary<BaseConnectionElement, List<Point>>();
            var mergedPointsToPreviousSiblings = new Dictionary<BaseConnectionElement, List<Point>>();
            var commonPointsToNextSiblings = new Dictionary<BaseConnectionElement, List<Point>>();

            if (!GetMergedPoints(siblingConnections, points,
                commonPointsToPreviousSiblings, commonPointsToNextSiblings, mergedPointsToPreviousSiblings, true, false))
            {
                connection.Path.AllPoints = points;
                connection.Path.PathPoints = points;
                return;
            }

            // No sibling has points before the shared point, for instance when the shared point is
            // the sibling's first point, so there is no merged run and the path stays whole.
            if (mergedPointsToPreviousSiblings.Count == 0)
            {
                connection.Path.AllPoints = points;
                connection.Path.PathPoints = points;
                return;
            }

            //Sibling with most merged points
            var maxCount = mergedPointsToPreviousSiblings.Max(x => x.Value.Count);
            // Ties go to the first sibling found with the highest count.
            var siblingWithMostMergedPoints = mergedPointsToPreviousSiblings.FirstOrDefault(x => x.Value.Count == maxCount);
            // The same sibling's entry in the other dictionary, holding this path from the last
            // common point to its end. GetMergedPoints gives every common sibling an entry there.
            var siblingWithMostMergedPrevPoints = commonPointsToNextSiblings.FirstOrDefault(x => x.Key == siblingWithMostMergedPoints.Key);

            // AllPoints is rebuilt in place from the sibling's run before the shared point,
            // followed by this path from that point on. The shared point itself comes only once,
            // from the second list.
            connection.Path.AllPoints.Clear();
            connection.Path.AllPoints.AddRange(siblingWithMostMergedPoints.Value);
            connection.Path.AllPoints.AddRange(siblingWithMostMergedPrevPoints.Value);


            connection.Path.PathPoints = siblingWithMostMergedPrevPoints.Value;
            connection.Path.MergedPoints = siblingWithMostMergedPoints.Value;
        }

        /// <summary>
        /// Compares this path's points with each sibling's points and fills three dictionaries
        /// keyed by sibling: the common points in scan order, this path from the last common point
        /// to its end, and the sibling's points before that point. With isReverse, both paths are
        /// walked from their ends and every list is reversed back at the end. The second list then
        /// reads as this path from its start to the common point, and the third as the sibling's
        /// points after it. Returns false when no sibling shares a point.
        /// </summary>
        private bool GetMergedPoints(List<BaseConnectionElement> siblingConnections, List<Point> points, 
            Dictionary<BaseConnectionElement, List<Point>> commonPointsToPreviousSiblings, 
            Dictionary<BaseConnectionElement, List<Point>> commonPointsToNextSiblings, 
            Dictionary<BaseConnectionElement, List<Point>> mergedPointsToPreviousSiblings, 
            bool isXAxis = true, bool isReverse = false)
        {
            var pointsForLoop = points;
            if (isReverse)
            {
                // A reversed copy, so the caller's list is not changed.
                pointsForLoop = points.AsEnumerable().Reverse().ToList();
            }

            // Used only by the isXAxis false check below. With isReverse it is the path's last
            // point.
            Point firstPoint = pointsForLoop.FirstOrDefault();
            //Get common points with previous siblings
            foreach (Point point in pointsForLoop)
            {
                foreach (var siblingConnection in siblingConnections)
                {
                    // Siblings' Path and AllPoints are read without a null check, so every sibling
                    // passed in must have both.
                    var allSblingPoints = siblingConnection.Path.AllPoints;
                    if (isReverse)
                    {
                        allSblingPoints = siblingConnection.Path.AllPoints.AsEnumerable().Reverse().ToList();
                    }

                    foreach (var siblingConnectionPoint in allSblingPoints)
                    {
                        // With isXAxis false, only the sibling's leading points in scan order that
                        // share firstPoint's Y are compared. Example: with firstPoint (5,0) and
                        // sibling (0,0),(10,0),(10,8), the points (0,0) and (10,0) are compared,
                        // and (10,8) stops the scan.
                        if (isXAxis is false && siblingConnectionPoint.Y != firstPoint.Y)
                            break;

                        // After a match the scan of this sibling stops, so each path point is
                        // added at most once per sibling.
                        if (siblingConnectionPoint == point)
                        {
                            if (commonPointsToPreviousSiblings.ContainsKey(siblingConnection) && !commonPointsToPreviousSiblings[siblingConnection].Contains(point))
                            {
                                commonPointsToPreviousSiblings[siblingConnection].Add(point);
                                break;
                            }
                            else
                            {
                                commonPointsToPreviousSiblings.Add(siblingConnection, new List<Point> { point });
                                break;
                            }
                        }
                    }
                }
            }

            if (commonPointsToPreviousSiblings.Count == 0)
            {
                return false;
            }
            //Get rest of the merged points
            foreach (var commmonPoint in commonPointsToPreviousSiblings)
            {
                // Common points are stored in scan order, so this is the common point furthest
                // along the walk.
                var lastCommonPoint = commmonPoint.Value.LastOrDefault();
                // The index would stay 0 only if the point were missing, but common points always
                // come from pointsForLoop.
                int index = 0;

                //Insert last common point to next sibling merged
                for (int i = 0; i < pointsForLoop.Count; i++)
                {
                    if (pointsForLoop[i] == lastCommonPoint)
                    {
                        index = i;
                        break;
                    }
                }

                // Copies this path from the last common point, inclusive, to its end. The first
                // pass creates the sibling's entry, because the merged entry for this sibling is
                // only made later in the same loop.
                for (int i = index; i < pointsForLoop.Count; i++)
                {
                    if (commonPointsToNextSiblings.ContainsKey(commmonPoint.Key) && !commonPointsToNextSiblings[commmonPoint.Key].Contains(pointsForLoop[i]))
                    {
                        commonPointsToNextSiblings[commmonPoint.Key].Add(pointsForLoop[i]);
                    }
                    else if (!mergedPointsToPreviousSiblings.ContainsKey(commmonPoint.Key))
                    {
                        commonPointsToNextSiblings.Add(commmonPoint.Key, new List<Point> { pointsForLoop[i] });
                    }
                }
                //Insert first merged point to prev sibling merged
                var connection = siblingConnections
                    .FirstOrDefault(x => x.Equals(commmonPoint.Key));
                if (connection is {  } is false)
                {
                    return false;
                }

                // The sibling's own points, reversed in a reverse walk.
                var prevOutputConnectionPoints = connection.Path.AllPoints;
                if (isReverse)
                {
                    prevOutputConnectionPoints = connection.Path.AllPoints.AsEnumerable().Reverse().ToList();
                }

                // Collects the sibling's points up to, but not including, the last common point.
                // If that point is the sibling's first, the sibling gets no merged entry and the
                // callers can't choose it.
                for (int i = 0; i < prevOutputConnectionPoints.Count; i++)
                {
                    var point = prevOutputConnectionPoints[i];
                    if (point == lastCommonPoint)
                        break;

                    if (mergedPointsToPreviousSiblings.ContainsKey(commmonPoint.Key) && !mergedPointsToPreviousSiblings[commmonPoint.Key].Contains(point))
                    {
                        mergedPointsToPreviousSiblings[commmonPoint.Key].Add(point);
                    }
                    else if (!mergedPointsToPreviousSiblings.ContainsKey(commmonPoint.Key))
                    {
                        mergedPointsToPreviousSiblings.Add(commmonPoint.Key, new List<Point> { point });
                    }
                }
            }

            // After a reverse walk, every list is put back in forward order, replacing values key
            // by key over a copied key list.
            if (isReverse)
            {
                for (int i = 0; i < commonPointsToPreviousSiblings.Count; i++)
                {
                    var k = commonPointsToPreviousSiblings.Keys.ToList()[i];
                    commonPointsToPreviousSiblings[k] =
                        commonPointsToPreviousSiblings[k].AsEnumerable().Reverse().ToList();
                }

                for (int i = 0; i < commonPointsToNextSiblings.Count; i++)
                {
                    var k = commonPointsToNextSiblings.Keys.ToList()[i];
                    commonPointsToNextSiblings[k] =
                        commonPointsToNextSiblings[k].AsEnumerable().Reverse().ToList();
                }

                for (int i = 0; i < mergedPointsToPreviousSiblings.Count; i++)
                {
                    var k = mergedPointsToPreviousSiblings.Keys.ToList()[i];
                    mergedPointsToPreviousSiblings[k] =
                        mergedPointsToPreviousSiblings[k].AsEnumerable().Reverse().ToList();
                }
            }
            return true;
        }


        /// <summary>
        /// Merges a connection with siblings at both ends. siblingConnections are matched from the
        /// path's start and endSiblingConnections from its end, both limited to points on the
        /// endpoint's Y. Either list may be null or empty. If neither has entries, or a
        /// GetMergedPoints call finds no common point, AllPoints and PathPoints become the
        /// deduplicated points.
        /// </summary>
        public void MergeStateConnection(BaseConnectionElement connection, List<BaseConnectionElement> siblingConnections, List<BaseConnectionElement> endSiblingConnections)
        {
            if (connection.Path is not {  })
                return;
            if (connection.Path.AllPoints is not { }) 
                return;

            if (connection.Path.AllPoints.Any() is false)
            {
                return;
            }

            var points = connection.Path.AllPoints.Distinct().ToList();

            // Returns early when both lists are null; the empty-list case is caught by the flag
            // checks below.
            if (siblingConnections is null && endSiblingConnections is null)
            {
                connection.Path.AllPoints = points;
                connection.Path.PathPoints = points;
                return;
            }

            var hasPrevSimilarSiblings = false;
            var HasNextSimilarSiblings = false;

            if (siblingConnections is { } && siblingConnections.Any())
            {
                hasPrevSimilarSiblings = true;
            }

            if (endSiblingConnections is { } && endSiblingConnections.Any())
            {
                HasNextSimilarSiblings = true;
            }


            if (!hasPrevSimilarSiblings && !HasNextSimilarSiblings)
            {
                connection.Path.AllPoints = points;
                connection.Path.PathPoints = points;
                return;
            }

            #region Previous Sibling Points
            var commonPointsToPreviousSiblings = new Dictionary<BaseConnectionElement, List<Point>>();
            var commonPointsToPreviousRevSiblings = new Dictionary<BaseConnectionElement, List<Point>>();

            var mergedPointsToPreviousRevSiblings = new Dictionary<BaseConnectionElement, List<Point>>();

            // A failure here returns the plain path without trying the end siblings.
            if (hasPrevSimilarSiblings)
            {
                if (!GetMergedPoints(siblingConnections, points,
                commonPointsToPreviousSiblings, commonPointsToPreviousRevSiblings,
                mergedPointsToPreviousRevSiblings, false, false))
                {
                    connection.Path.AllPoints = points;
                    connection.Path.PathPoints = points;
                    return;
                }
            }
            #endregion

            #region Next Sibling Points
            var commonPointsToNextSiblings = new Dictionary<BaseConnectionElement, List<Point>>();
            var commonPointsToNextRevSiblings = new Dictionary<BaseConnectionElement, List<Point>>();

            var mergedPointsToNextSiblings = new Dictionary<BaseConnectionElement, List<Point>>();

            if (HasNextSimilarSiblings)
            {
                if (!GetMergedPoints(endSiblingConnections, points,
                commonPointsToNextSiblings, commonPointsToNextRevSiblings,
                mergedPointsToNextSiblings, false, true))
                {
                    connection.Path.AllPoints = points;
                    connection.Path.PathPoints = points;
                    return;
                }
            }
            #endregion

            // Each of these stays empty when its side has no siblings or no merged entry, so the
            // joins below reduce to the one-sided case.
            List<Point> firstSiblingMergedPoints = new List<Point>();
            List<Point> lastSiblingMergedPoints = new List<Point>();
            List<Point> currentConnectionMergedPoints = new List<Point>();
            List<Point> currentConnectionMergedRevPoints = new List<Point>();


            if (mergedPointsToPreviousRevSiblings.Any())
            {
                //Sibling with most merged points
                var maxCount = mergedPointsToPreviousRevSiblings.Max(x => x.Value.Count);
                var siblingWithMostMergedRevPoints = mergedPointsToPreviousRevSiblings.FirstOrDefault(x => x.Value.Count == maxCount);
                var siblingWithMostMergedPoints = commonPointsToPreviousRevSiblings.FirstOrDefault(x => x.Key.Equals(siblingWithMostMergedRevPoints.Key));

                // From the start siblings: this path from the last common point to its end, and
                // the chosen sibling's points before that point.
                firstSiblingMergedPoints = siblingWithMostMergedPoints.Value;
                lastSiblingMergedPoints = siblingWithMostMergedRevPoints.Value;
            }

            if (mergedPointsToNextSiblings.Any())
            {
                var maxCount = mergedPointsToNextSiblings.Max(x => x.Value.Count);
                var siblingWithMostMergedPoints = mergedPointsToNextSiblings.FirstOrDefault(x => x.Value.Count == maxCount);
                var siblingWithMostRevPoints = commonPointsToNextRevSiblings.FirstOrDefault(x => x.Key.Equals(siblingWithMostMergedPoints.Key));

                // From the end siblings, after reversal: this path from its start to the common
                // point, and the chosen end sibling's points after it.
                currentConnectionMergedPoints = siblingWithMostRevPoints.Value;
                currentConnectionMergedRevPoints = siblingWithMostMergedPoints.Value;
            }

            //Average out the merge points to previous and next connection 
            connection.Path.AllPoints.Clear();
            // The connection's own points are built from two parts, each point kept once. First
            // comes the part after the start merge minus anything on the end sibling's run, then
            // the part before the end merge minus anything on the start sibling's run. With only
            // start siblings the second part is empty, so the result matches MergeConnection.
            var averagedOutPoints = new List<Point>();
            foreach (var p in firstSiblingMergedPoints)
            {
                //Remove outward path for current connection from next similar sibling
                if (currentConnectionMergedRevPoints.Contains(p) is false &&
                    averagedOutPoints.Contains(p) is false)
                    averagedOutPoints.Add(p);
            }

            foreach (var p in currentConnectionMergedPoints)
            {
                //Remove path to the same point using previous sibling merged points. 
                if (lastSiblingMergedPoints.Contains(p) is false &&
                    averagedOutPoints.Contains(p) is false)
                    averagedOutPoints.Add(p);
            }

            connection.Path.AllPoints.AddRange(lastSiblingMergedPoints);
            connection.Path.AllPoints.AddRange(averagedOutPoints);
            connection.Path.AllPoints.AddRange(currentConnectionMergedRevPoints);


            // PathPoints gets only the connection's own points, while MergedPoints holds both
            // sibling runs, with the start run first.
            connection.Path.PathPoints = averagedOutPoints;
            connection.Path.MergedPoints = new List<Point>();
           
            connection.Path.MergedPoints.AddRange(lastSiblingMergedPoints);
            connection.Path.MergedPoints.AddRange(currentConnectionMergedRevPoints);

        }



      

        /// <summary>
        /// Finds where this connection's horizontal or vertical segments cross segments of
        /// connections with another output element, records each new crossing point, and inserts it
        /// into this path. points is AllPoints itself, so an insertion lengthens the loop, and the
        /// next pass tests the part from the crossing point on. CrossingInfos is cleared first, and
        /// only for a non-empty path.
        /// </summary>
        protected void CollectCrossingPoints(BaseConnectionElement connection)
        {
            // Determine Crossing Points
            var points = connection.Path?.AllPoints;
            if (points?.Count > 0)
            {
                connection.CrossingInfos.Clear();

                for (int i = 0; i < points.Count - 1; i++)
                {
                    Point currentPoint = points[i];
                    Point nextPoint = points[i + 1];

                    // Diagonal segments are skipped.
                    if (currentPoint.X == nextPoint.X || currentPoint.Y == nextPoint.Y)
                    {

                        // Connections with the same output element are never tested against each
                        // other here.
                        var crossingConns = _host.Connections.Where(x => !x.OutputElement.Equals(connection.OutputElement));

                        foreach (var crossingConn in crossingConns)
                        {
                            if (crossingConn.Path is not { })
                                continue;

                            // Every segment of the other path is tested, including crossing points
                            // inserted into it earlier in this pass.
                            for (int j = 0; j < crossingConn.Path.AllPoints.Count - 1; j++)
                            {
                                
                                var crossingPointLine1 = crossingConn.Path.AllPoints[j];
                                var crossingPointLine2 = crossingConn.Path.AllPoints[j + 1];
                             HandleCrossing(connection, currentPoint, nextPoint, crossingPointLine1, crossingPointLine2);
                            }
                        }
                    }
                   
                   
                }
            }
        }

        /// <summary>
        /// Tests one segment of this path against one segment of another using half-open ranges.
        /// This segment's start counts and its end doesn't, and the other segment must span this
        /// line with its first point inclusive. Because the bounds are strict, a parallel other
        /// segment never matches. The other segment's first point supplies the crossing coordinate.
        /// </summary>
        private void HandleCrossing(BaseConnectionElement connection, Point currentPoint, Point nextPoint, Point crossingPointLine1, Point crossingPointLine2)
        {

            Point crossingPoint;

            // Example: this segment (0,5)-(10,5) and other segment (4,0)-(4,9) pass 0<=4<10 and
            // 0<=5<9, so (4,5) is recorded as Horizontal.
            if (currentPoint.Y == nextPoint.Y)
            {
                // Horizontal segment crossed by a vertical line
                var isInXRange = (currentPoint.X <= crossingPointLine1.X && crossingPointLine1.X < nextPoint.X) ||
                                 (nextPoint.X < crossingPointLine1.X && crossingPointLine1.X <= currentPoint.X);
                var isInYRange = (crossingPointLine1.Y <= currentPoint.Y && currentPoint.Y < crossingPointLine2.Y) ||
                                 (crossingPointLine2.Y < currentPoint.Y && currentPoint.Y <= crossingPointLine1.Y);

                if (!isInXRange || !isInYRange)
                    return;

                crossingPoint = new Point(crossingPointLine1.X, currentPoint.Y);

                // If another connection already recorded this point, it isn't recorded for this
                // one, but it is still inserted into this path below.
                AddToCrossingPoints(connection, crossingPoint, BaseConnectionElement.CrossingStatus.Horizontal);

                // The crossing point is inserted between the segment start and end, ordered by
                // distance from the start, so it splits the segment in place. A point that is
                // already present is not inserted again.
                if (!connection.Path.AllPoints.Contains(crossingPoint))
                    connection.Path.AllPoints.Insert(GetCrossingInsertIndex(connection.Path.AllPoints, currentPoint, nextPoint, crossingPoint), crossingPoint);
                return;
            }

            // Reached only when X and Y both differ, which CollectCrossingPoints never passes.
            if (currentPoint.X != nextPoint.X)
            {
                return;
            }

            // Vertical segment crossed by a horizontal line
            var isInVerticalRange = (currentPoint.Y <= crossingPointLine1.Y && crossingPointLine1.Y < nextPoint.Y) ||
                                    (nextPoint.Y < crossingPointLine1.Y && crossingPointLine1.Y <= currentPoint.Y);
            var isInHorizontalRange = (crossingPointLine1.X <= currentPoint.X && currentPoint.X < crossingPointLine2.X) ||
                                      (crossingPointLine2.X < currentPoint.X && currentPoint.X <= crossingPointLine1.X);

            if (!isInVerticalRange || !isInHorizontalRange)
                return;

            // Example: this segment (3,0)-(3,10) and other segment (0,6)-(8,6) give (3,6) as
            // Vertical.
            crossingPoint = new Point(currentPoint.X, crossingPointLine1.Y);

            AddToCrossingPoints(connection, crossingPoint, BaseConnectionElement.CrossingStatus.Vertical);

            if (!connection.Path.AllPoints.Contains(crossingPoint))
                connection.Path.AllPoints.Insert(GetCrossingInsertIndex(connection.Path.AllPoints, currentPoint, nextPoint, crossingPoint), crossingPoint);

        }

        /// <summary>
        /// Returns the slot after currentPoint, moved past points already inserted before nextPoint
        /// that lie closer to currentPoint, so crossings on one segment stay ordered by distance.
        /// Example: on (0,0)-(10,0) already holding (6,0), a crossing at (3,0) goes first, giving
        /// (0,0),(3,0),(6,0),(10,0). If IndexOf returns -1, the index is 0.
        /// </summary>
        private static int GetCrossingInsertIndex(List<Point> pathPoints, Point currentPoint, Point nextPoint, Point crossingPoint)
        {
            var index = pathPoints.IndexOf(currentPoint) + 1;
            var distance = (crossingPoint - currentPoint).Length;
            while (index < pathPoints.Count && pathPoints[index] != nextPoint && (pathPoints[index] - currentPoint).Length < distance)
                index++;
            return index;
        }

        /// <summary>
        /// The first connection to find a point records it with its status, and later finds are
        /// ignored.
        /// </summary>
        private void AddToCrossingPoints(BaseConnectionElement connection, Point crossingPoint, BaseConnectionElement.CrossingStatus crossingStatus)
        {
            if (CrossingPoints.Contains(crossingPoint))
                return;

            CrossingPoints.Add(crossingPoint);
            connection.CrossingInfos.Add(crossingPoint, crossingStatus);
        }

        /// <summary>
        /// Uses PathPoints, the connection's own part after merging. Only interior points are
        /// offered to IsValidForArrow, so paths with fewer than three points get no arrows. The
        /// corner point and flag carry over through ref, starting at the first point and false. The
        /// last accepted point is passed as prevArrowPoint. Appends without clearing
        /// ArrowPositions.
        /// </summary>
        public void CollectArrowPositions(BaseConnectionElement connection)
        {

            if (connection.Path is not {  })
                return;

            List<Point> points = connection.Path.PathPoints;
            if (points is null)
                return;
            if (points.Count == 0)
            {
                return;
            }
            Point point = points[0];
            Point prevArrowPoint = points[0];

            var isCornerPointUpdated = false;
            for (int i = 1; i < points.Count - 1; i++)
            {

                if (IsValidForArrow(points[i], points[i - 1], points[i + 1],
                    points[0], points[points.Count - 1], ref point, ref isCornerPointUpdated, prevArrowPoint))
                {
                    prevArrowPoint = points[i];
                    ArrowPositions.Add(points[i]);
                }
            }
        }

        /// <summary>
        /// The base rule accepts no point, so without an override no arrows are collected. An
        /// override can update the corner state through the ref parameters.
        /// </summary>
        public virtual bool IsValidForArrow(Point point, Point prevPoint, Point nextPoint,
                                             Point firstPoint, Point lastPoint,
                                             ref Point prevCornerPoint, ref bool prevCornerPointUpdated, Point prevArrowPoint)
        {
            return false;
        }

        #endregion Public Methods
    }
}
