using System;

namespace PSL2DataViewerModule.Models
{
    /// <summary>A logger file the viewer cannot read (no header row, no valid trigger date and time).</summary>
    public class customException : Exception
    {
        public customException(string message) : base(message)
        {
        }
    }
}
