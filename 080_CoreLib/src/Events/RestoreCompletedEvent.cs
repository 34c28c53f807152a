/*
 * A Prism pub/sub event whose payload class holds one flag saying whether a macro was downloaded.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Lib.Events
{
    public class RestoreCompletedEvent: PubSubEvent<RestoreCompletedEventArg>
    {
    }
    public class RestoreCompletedEventArg
    {
        public RestoreCompletedEventArg()
        {
            // This matches the bool default.
            IsMacroDownloaded = false;
        }
        public bool IsMacroDownloaded { get; set; }
    }
}
