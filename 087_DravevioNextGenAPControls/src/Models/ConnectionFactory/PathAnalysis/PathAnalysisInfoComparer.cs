/*
 * Orders PathAnalysisInfo items by ascending Weight, so sorting places the cheapest candidate
 * links first.
 */
using System.Collections.Generic;

namespace Dravevio.NextGenAP.Controls.Models.ConnectionFactory.PathAnalysis
{
    public class PathAnalysisInfoComparer : IComparer<PathAnalysisInfo>
    {
        public int Compare(PathAnalysisInfo x, PathAnalysisInfo y)
        {
            double xWeight = (x).Weight;
            double yWeight = (y).Weight;
            // Equal weights return 0, leaving their relative order to the sort.
            if (xWeight > yWeight) { return 1; }
            if (xWeight < yWeight) { return -1; }
            return 0;
        }
    }
}
