/*
 * Holds the outcome of comparing a source and a target object of one type, as a mismatch kind plus
 * a list of nested results for their parts.
 */
using DRAVEVIO.ParameterComparer;

using System;
using System.Collections.Generic;



namespace DRAVEVIO.ParameterComparer
{

    /// <summary>
    /// Container for comparison results
    /// </summary>
    public class ComparisonResult
    {
        public MismatchType MismatchType { get; internal set; }
        public object Source { get; internal set; }

        public List<ComparisonResult> SubComparisions { get; private set; }

        public object Target { get; internal set; }

        public Type Type { get; private set; }

        public ComparisonResult(Type type)
        {
            this.SubComparisions = new List<ComparisonResult>();
            this.Type = type;
        }

        public void RefreshComparision()
        {
            // Reruns the comparison on the current Source and Target and copies back only the
            // sub-results and mismatch kind, so Source, Target and Type keep their values.
            var cr = (ComparisonResult)ObjectComparer.Compare(this.Source, this.Target, this.Type);
            this.SubComparisions = cr.SubComparisions;
            this.MismatchType = cr.MismatchType;
        }
    }
}
