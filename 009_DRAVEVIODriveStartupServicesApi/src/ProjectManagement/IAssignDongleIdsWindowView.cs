using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Services.Api.ProjectManagement
{
    /// <summary>
    /// The dialog in which the user matches the connected drives (by dongle id) to the drives of the project.
    /// </summary>
    public interface IAssignDongleIdsWindowView
    {
        bool AssignDongles(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager, IProjectManagementService projectManagementService);

        ICollection<AssignDongleIdWindowItem> GetSelected();

        ICollection<AssignDongleIdWindowItem> GetDeselected();
    }
}
