namespace Core.Lib.VirtualDrive
{
    /// <summary>
    /// The describes Virtual Drive's lifecycle state.
    /// </summary>
    public enum VdStatus
    {
        /// <summary>
        /// Lifecycle states reported for a virtual drive; None is the last member.
        /// </summary>
        Booting,
        
        Stopped,
        
        Running,
        
        Error,
        
        Shutdowned,
        
        NotExist,
        
        None
    }
}
