/*
 * Event data carrying one device index, which stays zero unless set.
 */
using System;

namespace Core.Lib.Interface
{
    public class AuthenticationFailedEventArgs : EventArgs
    {
        public int SelectedDeviceIndex { get; set; }
        public AuthenticationFailedEventArgs()
        {
            
        }
    }
}
