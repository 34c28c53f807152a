/*
 * Declares project file operations (create, load, save, save as, set content, sign and encrypt if
 * required) and a settable file version. It also inherits a PropertyChanged event and a
 * wizard-engine project management service contract.
 */
using DRAVEVIO.DriveStartup.Services.Api;
using System.ComponentModel;

namespace DRAVEVIO.StepDesigner.Core.Api
{
    public interface IDesignerProjectManager : INotifyPropertyChanged, DRAVEVIO.WizardEngine.Api.ProjectManagement.IProjectManagementService
    {
        string FileVersion { get; set; }

        void CreateNewProject(string filename);

        void LoadProject(string fileName);

        void SaveProject();

        void SaveProjectAs(string filename);

        void SetFileContent(string content);

        void SignAndEncryptFilesIfRequired(string filename);
    }
}
