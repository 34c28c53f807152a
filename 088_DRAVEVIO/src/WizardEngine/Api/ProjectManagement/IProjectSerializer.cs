/*
 * Contract that reads a Project from a named file and writes one to a named file.
 */
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.WizardEngine.Api.ProjectManagement
{
    public interface IProjectSerializer
    {
        Project Deserialize(string fileName);

        void Serialize(Project project, string fileName);
    }
}
