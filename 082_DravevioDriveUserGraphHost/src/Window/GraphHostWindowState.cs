/*
 * Serializable snapshot of a graph window: its drive or package-file source, its window Guid and
 * the selected navigation item to restore.
 */
using System;

namespace Dravevio.DriveUser.GraphHost.Window
{
    [Serializable]
    public class GraphHostWindowState
    {
        public enum SourceType
        {
            File,
            Drive
        }

        public int DriveChannel { get; set; }

        public string DriveName { get; set; }

        public int DriveNode { get; set; }

        public Guid SelectedItemId { get; set; }

        public SourceType SourceFrom { get; set; }

        public Guid WindowId { get; set; }
    }
}
