/*
 * Holds one settable parameter name as the monitor's internal state.
 */
using Core.Lib;

namespace Core.Modules.Monitor
{
    public class MonitorInternalState {
        public MonitorInternalState() {
        }

        public string ParameterName { get; set; }
    }
}
