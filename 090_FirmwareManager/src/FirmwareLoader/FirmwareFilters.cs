/*
 * Plain data holder for three settable strings; unset ones stay null.
 */
using System;

namespace FirmwareManager.FirmwareLoader
{
    public class FirmwareFilters
    {
        public string Product { get; set; }
        public string Version { get; set; }
        public string DriveType { get; set; }
    }
}
