/*
 * Pairs a ProgressState with an optional result value and converts implicitly in both directions,
 * so work handlers can simply return a ProgressState.
 */
using Core.Common;

namespace FirmwareManager.Common.WorkHandlers
{
    public class WorkHandlerResult
    {
        public WorkHandlerResult(ProgressState progressState)
            : this(progressState, null)
        { }

        public WorkHandlerResult(ProgressState progressState, object value)
        {
            Status = progressState;
            Value = value;
        }

        public ProgressState Status { get; }
        public object Value { get; }

        public static WorkHandlerResult FromProgressState(ProgressState state)
        {
            return new WorkHandlerResult(state);
        }

        /// <summary>
        /// Converting a null result gives Failed rather than throwing, and the static
        /// ToProgressState below follows the same rule.
        /// </summary>
        public static implicit operator ProgressState(WorkHandlerResult result)
        {
            return result?.Status ?? ProgressState.Failed;
        }

        public static implicit operator WorkHandlerResult(ProgressState state)
        {
            return FromProgressState(state);
        }

        public static ProgressState ToProgressState(WorkHandlerResult result)
        {
            return result?.ToProgressState() ?? ProgressState.Failed;
        }

        public ProgressState ToProgressState()
        {
            return Status;
        }
    }
}
