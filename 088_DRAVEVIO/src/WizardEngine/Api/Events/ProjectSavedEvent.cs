using DRAVEVIO.DriveStartup.WizardEngine;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.WizardEngine.Api.Events
{
    /// <summary>
    /// This event is published when an project has been saved and if a new project has been saved either via Save or Save as
    /// </summary>
    public class ProjectSavedEvent : PubSubEvent<ProjectInfo>{}
}
