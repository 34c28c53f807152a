using DRAVEVIO.Model;
using Core.Lib.BaseClass;
using System;

namespace DRAVEVIO.Model.DataLogger
{
    /// <summary>
    /// Data Logger trigger.
    /// </summary>
    public interface IDataLoggerTriggerConfig
    {
        /// <summary>
        /// Gets the hysteresis.
        /// </summary>
        /// <value>The hysteresis.</value>
        float Hysteresis { get; }

        /// <summary>
        /// Gets the level.
        /// </summary>
        /// <value>The level.</value>
        float Level { get; }

        /// <summary>
        /// Gets the time level.
        /// </summary>
        /// <value>The time level.</value>
        uint TimeLevel { get; }

        /// <summary>
        /// Gets the trigger index.
        /// </summary>
        /// <value>The trigger index.</value>
        ushort TriggerIndex { get; }

        /// <summary>
        /// Gets the type of the trigger.
        /// </summary>
        /// <value>The type of the trigger.</value>
        TriggerType Type { get; }

        /// <summary>
        /// Gets the variable.
        /// </summary>
        /// <value>The variable.</value>
        string Variable { get; }
    }
}
