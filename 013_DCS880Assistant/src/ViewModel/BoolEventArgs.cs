/*
 * Event arguments carrying one success flag, set by the constructor and writable afterwards by any
 * holder.
 */
using System;

namespace DCS880_Assistant.ViewModel
{
    public class BoolEventArgs : EventArgs
    {
        public bool IsSuccess { get; set; }

        public BoolEventArgs(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }
    }
}
