/*
 * Holds caller-supplied delegates for reading and setting a monitor height.
 */
using System;

namespace Core.Utils
{
    public class MainViewHelper
    {
        public MainViewHelper() { }

        public Func<double> GetMonitorHeight { get; set; }
        public Action<double> SetMonitorHeight { get; set; }
    }
}
