/*
 * Summary wizard step that implements IMultiCFRWizardStep and adds no members.
 */
using DRAVEVIO.DriveStartup.Services.Api;

namespace DRAVEVIO.DriveStartup.Components.Steps
{
    public class MultiCFRWizardStep : SummaryWizardStep, IMultiCFRWizardStep
    {
    }
}
