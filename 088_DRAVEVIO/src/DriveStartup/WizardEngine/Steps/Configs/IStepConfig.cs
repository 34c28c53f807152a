/*
 * Extends component configuration with step-level settings: order, general and production flags, a
 * manual file and page with translated forms, and navigating conditions. IsProduction is nullable,
 * so it can be left unset.
 */
using System.Collections.Generic;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps.Configs
{
    public interface IStepConfig : IComponentConfig
    {
        int Order { get; set; }
        bool IsGeneral { get; set; }
        bool? IsProduction { get; set; }
        string ManualFileName { get; set; }
        int ManualPage { get; set; }
        List<ICondition> OnNavigatingConditions { get; }

        string TranslatedManualFileName { get; }

        int TranslatedManualPage { get; }
    }
}
