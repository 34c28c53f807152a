using System;

namespace Core.Common
{
    /// <summary>
    /// This is a subset of the data available in the Fault Entry
    /// related to the alarm/warning log
    /// </summary>
    public class FaultLogEntry
    {
        /// <summary>
        /// AuxCode for the fault
        /// </summary>
        public string AuxCode { get; set; }

        /// <summary>
        /// Description of the Fault
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Drive which faulted
        /// </summary>
        public string Drive { get; set; }

        /// <summary>
        /// Any extra text saved with the Fault Code
        /// (but not included in the Fault Code)
        /// </summary>
        public string Extra { get; set; }

        /// <summary>
        /// Fault Code for the Fault
        /// </summary>
        public string FaultCode { get; set; }

        /// <summary>
        /// Link to the Fault Entry matching "Fault Code".
        /// Use FaultManager.FaultEntries to get one.
        /// </summary>
        public virtual uint? FileRef { get; set; }

        /// <summary>
        /// Time of the Fault
        /// </summary>
        public string Time { get; set; }

        /// <summary>
        /// Which Fault List it belongs to
        /// </summary>
        public string Type { get; set; }
    }
}
