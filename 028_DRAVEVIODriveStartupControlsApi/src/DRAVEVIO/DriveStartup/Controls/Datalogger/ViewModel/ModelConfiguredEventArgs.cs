/*
 * Event data carrying a ConfiguredMode value (Drive, Deserialization or Resized), set once in the
 * constructor.
 */
using System;

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel
{
    public class ModelConfiguredEventArgs : EventArgs
    {
        public ModelConfiguredEventArgs(ConfiguredMode mode)
        {
            Mode = mode;
        }

        public enum ConfiguredMode
        {
            Drive,
            Deserialization,
            Resized
        }

        public ConfiguredMode Mode { get; private set; }
    }
}
