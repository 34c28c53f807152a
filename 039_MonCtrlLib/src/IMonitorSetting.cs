using System;

namespace MonCtrlLib
{
    /// <inheritdoc/>
    public interface IMonitorSetting
    {
        /// <inheritdoc />
        int MeasurementDurationInSeconds { get; set; }

        /// <inheritdoc />
        int MinimumFreeDiskSpace { get; set; }

        /// <inheritdoc />
        string PathOfTemporaryFiles { get; set; }

        /// <inheritdoc />
        int SampleInterval { get; set; }

        /// <inheritdoc />
        StartStopCondition StartCondition { get; set; }

        /// <inheritdoc />
        DateTime StartTime { get; set; }

        /// <inheritdoc />
        StartStopCondition StopCondition { get; set; }

        /// <inheritdoc />
        TriggerDirection TriggerDirectionToStart { get; set; }

        /// <inheritdoc />
        TriggerDirection TriggerDirectionToStop { get; set; }

        /// <inheritdoc />
        double TriggerLevelStart { get; set; }

        /// <inheritdoc />
        double TriggerLevelStop { get; set; }

        /// <inheritdoc />
        int TriggerSignalStart { get; set; }

        /// <inheritdoc />
        int TriggerSignalStop { get; set; }

        /// <inheritdoc />
        bool UseAutoInterval { get; set; }

        /// <inheritdoc/>
        long GetFreeDiskSpaceForTemporaryFilesMB();
    }
}
