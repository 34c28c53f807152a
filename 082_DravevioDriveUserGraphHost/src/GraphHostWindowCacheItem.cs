/*
 * Holds one cached graph window: its view model, window Guid, drive identity and the close time
 * that drives eviction.
 */
using System;
using Dravevio.DriveUser.GraphHost.Window.ViewModels;

namespace Dravevio.DriveUser.GraphHost
{
    public class GraphHostWindowCacheItem
    {
        public int Channel { get; set; }

        public string DriveName { get; set; }

        public DateTime LastTimeUsed { get; set; }

        public int Node { get; set; }

        public GraphHostWindowViewModel ViewModel { get; set; }

        public Guid WindowGuid { get; set; }
    }
}
