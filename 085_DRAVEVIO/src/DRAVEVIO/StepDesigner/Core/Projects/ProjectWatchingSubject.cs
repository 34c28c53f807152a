/*
 * A subject that records a project file path and whether watching it is enabled.
 */
using DRAVEVIO.StepDesigner.Core.Api.Projects;

namespace DRAVEVIO.StepDesigner.Core.Projects
{
    public class ProjectWatchingSubject : Subject
    {
        public string FilePath { get; set; }
        public bool WatchingEnabled { get; set; }
    }
}
