/*
 * Pairs a progress state with an optional value, such as a message, so that work handlers can
 * return either a bare state or a state with details. Implicit conversions in both directions let
 * a ProgressState and a WorkHandlerResult be used in place of each other.
 */
using Core.Common;
using Core.Lib.Interface;

namespace FirmwareManager.Common.WorkHandlers
{
    public class WorkHandlerResult
    {
        public WorkHandlerResult(ProgressState progressState) : this(progressState, null)
        {
        }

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

        public static implicit operator ProgressState(WorkHandlerResult result)
        {
            // A null result converts to the error state instead of throwing.
            return result?.Status ?? CommonProgressState.Error;
        }

        public static implicit operator WorkHandlerResult(ProgressState state)
        {
            return FromProgressState(state);
        }

        public static ProgressState ToProgressState(WorkHandlerResult result)
        {
            // The same null rule applies here, so callers always get a state back.
            return result?.ToProgressState() ?? CommonProgressState.Error;
        }

        public ProgressState ToProgressState()
        {
            return Status;
        }
    }
}
