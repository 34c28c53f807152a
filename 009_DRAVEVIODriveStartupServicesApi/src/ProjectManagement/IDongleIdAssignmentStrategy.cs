using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Services.Api.ProjectManagement
{
    /// <summary>
    /// A way of giving the drives' dongle ids to the project's configurations.
    /// </summary>
    public interface IDongleIdAssignmentStrategy
    {
        bool AssignDongles(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager, IProjectManagementService projectManagementService);

        bool CanAssign(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager);
    }

    /// <summary>
    /// Picks the dongle id assignment strategy that fits the connected channels and the project.
    /// </summary>
    public interface IDongleIdAssignmentStrategyFactory
    {
        IDongleIdAssignmentStrategy GetStrategy(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager);

        IDongleIdAssignmentStrategy GetStrategyWithoutSwCheck(IEnumerable<IChannelInfo> channels, IConfigurationManager configurationManager);
    }
}
