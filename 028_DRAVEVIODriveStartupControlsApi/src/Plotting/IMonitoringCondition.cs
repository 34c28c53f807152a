using System;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Conditions used for monitoring values
    /// </summary>
    public interface IMonitoringCondition : ICloneable
    {
        /// <summary>
        /// Get or set Description
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Evaluate condition
        /// </summary>
        bool Evaluate();
    }
}
