using DRAVEVIO.Model.DataLogger;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.Model
{
    /// <summary>
    /// Data logger interface
    /// </summary>
    public interface IDataLoggerConfig
    {
        /// <summary>
        /// Gets the board identifier.
        /// </summary>
        /// <value>The board identifier.</value>
        string BoardIdentifier { get; }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>The index.</value>
        ushort Index { get; }

        /// <summary>
        /// Gets the interval.
        /// </summary>
        /// <value>The interval.</value>
        uint Interval { get; }

        /// <summary>
        /// Gets the post trigger time.
        /// </summary>
        /// <value>The post trigger time.</value>
        uint PostTriggerTime { get; }

        /// <summary>
        /// Gets the read-only collection of signals.
        /// </summary>
        /// <returns>Expanded read-only collection of signals, given in form of interface.</returns>
        ICollection<IDataBindingConfig> GetSignals();

        /// <summary>
        /// Data logger triggers.
        /// </summary>
        /// <returns>The triggers.</returns>
        ICollection<IDataLoggerTriggerConfig> GetTriggers();
    }
}
