using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Collections.Generic;
using System.Threading;

namespace DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters
{
    /// <summary>
    /// Fills parameter items with names and values, either from connected drives or from offline
    /// data.
    /// </summary>
    public interface IParameterItemUpdater
    {
        /// <summary>
        /// Builds the step's parameter items; items already present in pinnedItems, keyed by
        /// parameter address, are passed in so they can be reused.
        /// </summary>
        IEnumerable<BaseParameterItem> GetStepParameters(IEnumerable<StepParameterItem> stepItems, IWizardStep step, Dictionary<ParameterAddress, BaseParameterItem> pinnedItems);

        /// <summary>
        /// Stores the value read from the drive on the given parameter item.
        /// </summary>
        void SetDriveValue(BaseParameterItem parameter, FormattedValue value);

        /// <summary>
        /// Updates values of offline items for the given channel; stops early when cancellation is
        /// requested.
        /// </summary>
        void UpdateOfflineItemsValues(IEnumerable<BaseParameterItem> list, IChannelInfo channel, CancellationToken cancellationToken);

        /// <summary>
        /// In case the name is not set, 
        /// then reads the parameter from first connected drive and get the 
        /// name and/or value from the 
        /// </summary>
        /// <param name="items"></param>
        /// <param name="updateParametersName"></param>
        /// <param name="cancellationToken"></param>
        void UpdateUnknownDriveValues(IEnumerable<BaseParameterItem> items, bool updateParametersName, CancellationToken cancellationToken);

        /// <summary>
        /// Updates the parameter item's value within the context of the given wizard step.
        /// </summary>
        void UpdateValue(BaseParameterItem parameter, IWizardStep step, FormattedValue value);

    }
}
