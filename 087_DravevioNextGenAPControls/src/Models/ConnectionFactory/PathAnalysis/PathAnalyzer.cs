/*
 * Ranks the links from one element to each of several candidates. Each link gets a count of the
 * obstacles that lie in the box between the two pivot points, and the list is sorted by weight,
 * lightest first.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Core.BaseClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Dravevio.NextGenAP.Controls.Models.ConnectionFactory.PathAnalysis
{
    public static class PathAnalyzer
    {
        public static IEnumerable<PathAnalysisInfo> AnalyzeConnections(BaseConnectionHost connectionsHost, BaseElement element, List<BaseElement> elements)
        {
            List<PathAnalysisInfo> result = new List<PathAnalysisInfo>();

            // Obstacles are fetched once and reused for every candidate.
            var obstacles = connectionsHost.GetObstacles();
            foreach (var item in elements)
            {
                var possibleConnection = new PathAnalysisInfo(element, item);
                possibleConnection.StartPoint = element.GetPivotPoint();
                possibleConnection.EndPoint = item.GetPivotPoint();
                // Rect built from two points is their bounding box whatever their order, so links
                // pointing left or up are measured the same way.
                var connectionArea = new Rect(possibleConnection.StartPoint, possibleConnection.EndPoint);
                // WPF IntersectsWith also counts obstacles that only touch the box edge.
                var count = obstacles.Count((b) => b.IntersectsWith(connectionArea));
                possibleConnection.BlocksOnPossibleWayCount = count;
                result.Add(possibleConnection);
            }

            // List.Sort is unstable, so candidates with equal weight may come out in any order.
            result.Sort(new PathAnalysisInfoComparer());
            return result;
        }
    }
}
