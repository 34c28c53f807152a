/*
 * Contract that copies configuration, all of it or one named item, from a source step to similar
 * steps, optionally filtered by a validator, and updates general steps; each returns a list of
 * steps.
 */
using System;
using System.Collections.Generic;

using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.WizardEngine.Api.Steps
{
    public interface IWizardStepLinkedStepManager
    {
        List<IWizardStep> CopyConfigurationItemToSimilarSteps(IWizardStep source, string name, Func<IWizardStep, bool> validator = null);
        List<IWizardStep> CopyConfigurationToSimilarSteps(IWizardStep source, Func<IWizardStep, bool> validator = null);
        List<IWizardStep> UpdateGeneralSteps(IWizardStep source);
    }
}
