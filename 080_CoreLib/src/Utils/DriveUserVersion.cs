namespace Core.Lib.Utils
{
    /// <summary>
    /// iNeGUI information
    /// </summary>
    public enum DriveUserVersion : int
    {
        /// <summary>
        /// Entry is the default value of this enum.
        /// </summary>
        Entry,   
        
        Pro,
        // Editions Core compares the running mode with.
        Commissioning,
        Torvimex
    }
}
