#region Using

using System;
using Microsoft.Practices.Prism.PubSubEvents;

#endregion

namespace Core.Lib.Events
{
    /// <summary>
    /// This event is raised when a window is activated.  The string property
    /// returned is the name of the window raising the event.  Each window data
    /// module that wishes to receive this event should register for it on 
    /// initialization.
    /// </summary>
    public class WindowActivatedEvent : PubSubEvent<String>
    {
        #region Constructor
        /// <summary>
        /// Simple constructor.
        /// </summary>
        public WindowActivatedEvent( )
        {
        }
        #endregion   // Constructor
    }
}
