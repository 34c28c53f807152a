namespace Core.Events {
    using System;
    
    
    /// <summary>
    /// Carries the old and new drive paths when a network connection is re-established.
    /// </summary>
    public class ReconnecNetworkEventArgs : EventArgs {
        
        public bool Optional { get; set; }
        
        /// <summary>
        /// Previous Drive Path
        /// </summary>
        public string PrevDrive { get; set; }
        
        /// <summary>
        /// new Drive Path
        /// </summary>
        public string NewDrive { get; set; }
    }
}
