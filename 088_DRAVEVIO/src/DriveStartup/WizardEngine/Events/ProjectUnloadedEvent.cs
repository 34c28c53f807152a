using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.WizardEngine.Events
{
    /// <summary>
    /// An event that is published when a project has been unloaded.
    /// </summary>
    public class ProjectUnloadedEvent : PubSubEvent<ProjectInfo>
    {
    }
}
