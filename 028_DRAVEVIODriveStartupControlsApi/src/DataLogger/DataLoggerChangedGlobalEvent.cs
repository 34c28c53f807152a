/*
 * Prism pub/sub event that carries DataloggerChangedEventArgs to any subscribers of datalogger
 * changes.
 */
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Controls.Api.DataLogger
{
    public class DataLoggerChangedGlobalEvent : PubSubEvent<DataloggerChangedEventArgs>
    {

    }
}
