/*
 * Prism event that carries backup requests from SafetyBackupCreator to whichever subscriber
 * performs the backup.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Safety
{
    public class SafetyBackupRequestEvent : PubSubEvent<SafetyBackupRequestEventArgs>
    {
    }
}
