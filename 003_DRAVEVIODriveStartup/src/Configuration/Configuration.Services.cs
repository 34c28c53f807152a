using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;

namespace DRAVEVIO.DriveStartup.Configuration
{
    /// <summary>
    /// What the configuration reads its options from, and the wizard whose current step it updates.
    /// </summary>
    public partial class Configuration
    {
        private readonly IConfigurationOptionsProvider providerOfOptions;

        public Configuration(IConfigurationItemFactory itemFactory, IConfigurationOptionsProvider optionsProvider, INavigationService navigationService, IDSLoggerManager loggerManager)
            : base(itemFactory, loggerManager)
        {
            providerOfOptions = optionsProvider;
            WizardStepsService = navigationService;
        }

        public INavigationService WizardStepsService { get; set; }
    }
}
