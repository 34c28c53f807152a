/*
 * Immutable set of flags telling a datalogger view which of its commands are currently enabled.
 * Disabled is a shared instance with every flag false.
 */
using System;

namespace DRAVEVIO.DriveStartup.Controls.Api.DataLogger
{
    public class DataLoggerControllerStatusEventArgs : EventArgs
    {
        public static readonly DataLoggerControllerStatusEventArgs Disabled = new DataLoggerControllerStatusEventArgs(false, false, false, false, false, false, false);

        public bool ClearEnabled { get; private set; }
        public bool CommentsEnabled { get; private set; }
        public bool StartEnabled { get; private set; }
        public bool StopEnabled { get; private set; }
        public bool TriggerEnabled { get; private set; }
        public bool UploadEnabled { get; private set; }
        public bool ConfigureEnabled { get; private set; }

        /// <summary>
        /// The parameter order (upload, start, stop, trigger, clear, comments, configure) differs
        /// from the property order, so positional calls must follow this signature.
        /// </summary>
        public DataLoggerControllerStatusEventArgs(bool uploadEnabled, bool startEnabled, bool stopEnabled, bool triggerEnabled, bool clearEnabled, bool commentsEnabled, bool configureEnabled)
        {
            ClearEnabled = clearEnabled;
            CommentsEnabled = commentsEnabled;
            StartEnabled = startEnabled;
            StopEnabled = stopEnabled;
            TriggerEnabled = triggerEnabled;
            UploadEnabled = uploadEnabled;
            ConfigureEnabled = configureEnabled;
        }
    }
}
