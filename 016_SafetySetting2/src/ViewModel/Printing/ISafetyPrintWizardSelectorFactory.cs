/*
 * Declares creating a print wizard selector from template names, with a flag for offline printing
 * and an optional file selection flag.
 */
using SafetySetting2.View;
using System.Collections.Generic;

namespace SafetySetting2.ViewModel.Printing
{
    public interface ISafetyPrintWizardSelectorFactory
    {
        ISafetyPrintWizardSelector Create(List<string> templateNames, bool printOffline, bool fileSelect = false);
    }
}
