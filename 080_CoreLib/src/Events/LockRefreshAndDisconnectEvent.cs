#region Using

using Microsoft.Practices.Prism.PubSubEvents;

#endregion

namespace Core.Lib.Events
{
    /// <summary>
    /// This event is raised when the DataRefreshService should start or stop refreshing 
    /// CRO data and check for transient drive disconnections.  A bool is sent indicating 
    /// whether refreshing should be locked/unlocked as well as whether the disconnection 
    /// checking should be locked/unlocked.  If locked is true then both events should be locked.  
    /// If locked is false then both events should be unlocked.
    /// </summary>
    public class LockRefreshAndDisconnectEvent : PubSubEvent<bool>
    {
        #region Constructor
        /// <summary>
        /// Simple constructor.
        /// </summary>
        public LockRefreshAndDisconnectEvent( )
        {
        }
        #endregion   // Constructor
    }
}
