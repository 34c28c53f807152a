/*
 * Extends the generic queue with a settable Limit value that subclasses can override.
 */
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
    public class LimitedQueue<T> : Queue<T>
    {
        private int _limit;

        public virtual int Limit
        {
            get { return _limit; }
            set { _limit = value; }
        }
    }
}
