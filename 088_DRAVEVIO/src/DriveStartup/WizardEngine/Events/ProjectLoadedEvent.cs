using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.WizardEngine.Events
{
    /// <summary>
    /// An event that is published when a project has been loaded.
    /// </summary>
    public class ProjectLoadedEvent : PubSubEvent<ProjectInfo>
    {
    }
}
