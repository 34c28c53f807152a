/*
 * Declares wizard navigation over IWizardStep values: a settable CurrentStep, root steps, moving
 * next, previous or to a given step, and a StepChanged event. GetParentBoardType returns a string
 * for a step.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface INavigationService
    {
        event EventHandler StepChanged;

        IWizardStep CurrentStep { get; set; }

        IEnumerable<IWizardStep> RootSteps { get; }

        void MoveTo(IWizardStep stepName);

        void Next();

        void Previous();

        string GetParentBoardType(IWizardStep step);
    }
}
