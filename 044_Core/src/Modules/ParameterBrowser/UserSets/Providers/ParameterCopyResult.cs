/*
 * Carries the outcome of copying one parameter: the parameter itself, its write status and whether
 * the copy was cancelled. Equality looks only at the parameter's Group and Index, so results can
 * be matched by parameter regardless of status.
 */
using Core.Lib.BaseClass;
using System;
using System.Linq;

namespace Core.Modules.ParameterBrowser.UserSets.Providers
{
    public class ParameterCopyResult
    {
        private readonly bool is_cancelled = false;
        private readonly ParameterViewModel parameter;
        private readonly ParameterWriteStatus result;

        /// <summary>
        /// The canceled argument defaults to false, so callers that omit it record a copy that ran
        /// to completion.
        /// </summary>
        public ParameterCopyResult(ParameterViewModel parameter, ParameterWriteStatus result, bool canceled = false)
        {
            this.is_cancelled = canceled;
            this.parameter = parameter;
            this.result = result;
        }

        public bool Cancelled => this.is_cancelled;
        public ParameterViewModel Parameter => this.parameter;
        public ParameterWriteStatus Result => this.result;

        public override bool Equals(object obj)
        {
            // A null Parameter on either side makes the results unequal, even when an instance is
            // compared with itself.
            return obj is ParameterCopyResult result &&
                   this.Parameter != null && result.Parameter != null &&
                   this.Parameter.Group == result.Parameter.Group &&
                   this.Parameter.Index == result.Parameter.Index;
        }

        public override int GetHashCode()
        {
            // A null Parameter hashes to 0, which avoids a null dereference.
            if (this.Parameter == null) return 0;
            return this.Parameter.GetHashCode();
        }

        public override string ToString()
        {
            // For Group 2, Index 5 and Value 7, this gives "G25 7 <status> - False".
            return string.Format("G{0}{1} {2} {3} - {4}", this.Parameter.Group, this.Parameter.Index, this.Parameter.Value, this.Result.ToString(), this.Cancelled);
        }
    }
}
