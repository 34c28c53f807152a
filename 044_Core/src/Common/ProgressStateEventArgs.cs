/*
 * Event data that carries a single ProgressState, fixed when constructed and exposed only through
 * a read-only property.
 */
using System;

namespace Core.Common
{
    public class ProgressStateEventArgs : EventArgs
    {
        private readonly ProgressState _progressState;

        public ProgressStateEventArgs(ProgressState progressState)
        {
            _progressState = progressState;
        }

        public ProgressState ProgressState
        {
            get { return _progressState; }
        }
    }
}
